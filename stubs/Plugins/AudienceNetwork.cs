// Stand-in for the Audience Network SDK (AudienceNetwork, AudienceNetwork.Utility): every ad loads, logs when shown, and closes at once.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AudienceNetwork
{
	public enum AdSize { BANNER_HEIGHT_50 }

	public class AdView
	{
		readonly string placementId;
		public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
		public Action<string> AdViewDidFailWithError;
		public AdView(string placementId, AdSize size) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		/// <summary>
		/// Loading always succeeds here on a posted callback. The real SDK fetches the ad over the
		/// network and can report failure through AdViewDidFailWithError.
		/// </summary>
		public void LoadAd() { NativeCallbacks.Post(() => { if (AdViewDidLoad != null) AdViewDidLoad(); }); }
		public bool Show(double y) { Debug.Log("[ad] audience network banner " + placementId); return true; }
		public void Dispose() { }
	}

	public class InterstitialAd
	{
		readonly string placementId;
		public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose;
		public Action<string> InterstitialAdDidFailWithError;
		public InterstitialAd(string placementId) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		public void LoadAd() { NativeCallbacks.Post(() => { if (InterstitialAdDidLoad != null) InterstitialAdDidLoad(); }); }
		public bool Show()
		{
			Debug.Log("[ad] audience network interstitial " + placementId);
			// The close callback is posted at once here; in the SDK it comes only when the user
			// closes the ad.
			NativeCallbacks.Post(() => { if (InterstitialAdDidClose != null) InterstitialAdDidClose(); });
			return true;
		}
		public void Dispose() { }
	}

	public class RewardedVideoAd
	{
		readonly string placementId;
		public Action RewardedVideoAdDidLoad, RewardedVideoAdWillLogImpression, RewardedVideoAdDidClick, RewardedVideoAdDidClose;
		public Action<string> RewardedVideoAdDidFailWithError;
		public RewardedVideoAd(string placementId) { this.placementId = placementId; }
		public void Register(GameObject gameObject) { }
		public void LoadAd() { NativeCallbacks.Post(() => { if (RewardedVideoAdDidLoad != null) RewardedVideoAdDidLoad(); }); }
		public bool Show()
		{
			Debug.Log("[ad] audience network rewarded video " + placementId);
			NativeCallbacks.Post(() => { if (RewardedVideoAdDidClose != null) RewardedVideoAdDidClose(); });
			return true;
		}
		public void Dispose() { }
	}

	public class NativeAd
	{
		readonly string placementId;
		public Action NativeAdDidLoad, NativeAdWillLogImpression, NativeAdDidClick;
		public Action<string> NativeAdDidFailWithError;
		public string Title { get; private set; }
		public string SocialContext { get; private set; }
		public string CallToAction { get; private set; }
		public string AdChoicesText { get; private set; }
		/// <summary>
		/// These addresses are always empty here, unlike the SDK, which gives the loaded ad's image
		/// URLs.
		/// </summary>
		public string AdChoicesImageURL { get { return string.Empty; } }
		public string IconImageURL { get { return string.Empty; } }
		public string CoverImageURL { get { return string.Empty; } }
		public Sprite AdChoicesImage { get; private set; }
		public Sprite IconImage { get; private set; }
		public Sprite CoverImage { get; private set; }

		public NativeAd(string placementId) { this.placementId = placementId; }
		public void RegisterGameObjectForImpression(GameObject gameObject, Button[] clickableButtons) { }
		public void LoadAd()
		{
			NativeCallbacks.Post(() => {
				Title = "Ad " + placementId;
				SocialContext = string.Empty;
				CallToAction = "Open";
				AdChoicesText = "AdChoices";
				if (NativeAdDidLoad != null) NativeAdDidLoad();
			});
		}
		// No images are fetched here: each callback runs with the image left empty.
		public IEnumerator LoadAdChoicesImage(string url, Action callback) { yield return null; callback(); }
		public IEnumerator LoadIconImage(string url, Action callback) { yield return null; callback(); }
		public IEnumerator LoadCoverImage(string url, Action callback) { yield return null; callback(); }
		public void Dispose() { }
	}
}

namespace AudienceNetwork.Utility
{
	public static class AdUtility
	{
		// Device pixels to the SDK's density-independent units (density 1 here).
		public static double convert(double deviceSize) { return deviceSize; }
	}
}
