// Stand-in for the SocialWorker share plugin (SWorker.SocialWorker): logs the share and answers Success on a later frame.
using System;
using UnityEngine;

namespace SWorker
{
	public static class SocialWorker
	{
		public static void CreateChooser(string message, string imagePath, Action<SocialWorkerResult> onResult)
		{
			Debug.Log("[share] " + message + " " + imagePath);
			NativeCallbacks.Post(() => onResult(SocialWorkerResult.Success));
		}
	}
}
