// Stand-in for the AdStir ad SDK wrappers (AdstirPlugin, AdstirInterstitialPlugin, AdstirVideoReward): log what would be shown.
using UnityEngine;

public class AdstirPlugin
{
	public static readonly AdstirPlugin instance = new AdstirPlugin();
	public void Show(string key) { Debug.Log("[ad] adstir banner " + key); }
	public void HideAd() { }
}

public class AdstirInterstitialPlugin
{
	public static readonly AdstirInterstitialPlugin instance = new AdstirInterstitialPlugin();
	public void Show(string key) { Debug.Log("[ad] adstir interstitial " + key); }
}

public class AdstirVideoReward
{
	public static readonly AdstirVideoReward instance = new AdstirVideoReward();
	public void Init(string spotIdsKey) { }
	public void Load(int spot) { Debug.Log("[ad] adstir reward video " + spot); }
}
