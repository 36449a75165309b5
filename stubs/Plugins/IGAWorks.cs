// Stand-in for the IGAWorks / Adbrix analytics SDK (AD_IGAWorks, IgaworksUnityAOS): records nothing, logs the event.
using UnityEngine;

public class AD_IGAWorks
{
	public static readonly AD_IGAWorks instance = new AD_IGAWorks();
	public void FirstTimeExperience(string name) { Debug.Log("[adbrix] first time experience " + name); }
}

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static class Adbrix
		{
			public static void buy(string name) { Debug.Log("[adbrix] buy " + name); }
		}
	}
}
