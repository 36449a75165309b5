/*
 * Stands in for AdMob banners, interstitials and reward videos by logging and setting show flags,
 * then reports to AdManager. The coroutine Show methods finish one frame after they start. The
 * reward video locks ads under this object's name, mutes sound while it plays, and grants the
 * reward before it unlocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelriNex;

// AdMob(と AdStir の Google AdX 枠)の窓口. 広告サービスそのものはここには無いので,
// 出すものは "[ad] ..." とログに出し, 読み込み・表示・閉じるを AdManager に知らせる.
// インタースティシャルの ID はサーバー設定 "admob_{種類}" (例 admob_start_inter).
public class AD_AdMob : MonoBehaviour {
	public static AD_AdMob ins = null;

	public bool isInited = false;
	public bool isBannerShow = false;
	public bool isBannerADXShow = false;
	public bool isInterstitialShow = false;
	public Dictionary<string, string> interstitialID = new Dictionary<string, string> ();

	void Awake() {
		ins = this;
		// This fixed name is the key the reward video passes to both LockNoAD and UnlockNoAD, so
		// the two always match.
		name = "AD_AdMob";
	}

	void Start() {
		isInited = true;
	}

	public IEnumerator ShowBanner() {
		Debug.Log ("[ad] admob banner");
		yield return null;
		isBannerShow = true;
	}

	public void HideBanner() {
		if (isBannerShow) {
			Debug.Log ("[ad] admob banner hidden");
		}
		isBannerShow = false;
	}

	public void ShowBannerADX(string id) {
		Debug.Log ("[ad] adx banner " + id);
		isBannerADXShow = true;
	}

	public void HideBannerADX() {
		if (isBannerADXShow) {
			Debug.Log ("[ad] adx banner hidden");
		}
		isBannerADXShow = false;
	}

	// 読み込んで1フレーム出し, 閉じたら AdManager の待っている処理を進める.
	public IEnumerator ShowInterstitial() {
		string type = AdManager.ins.interstitial_type;
		string id = Server.GetBind ("admob_" + type);
		// An empty ID from the server keeps whatever ID was stored earlier for this type.
		if (id != string.Empty) {
			interstitialID [type] = id;
		}
		Debug.Log ("[ad] admob interstitial " + type + " " + id + " loaded");
		isInterstitialShow = true;
		Debug.Log ("[ad] admob interstitial shown");
		yield return null;
		// Only an interstitial still open after the frame is closed and reported here. If
		// HideInterstitial ran during that frame, AdManager gets no callback from this coroutine.
		if (isInterstitialShow) {
			HideInterstitial ();
			AdManager.ins.DelayInterCallback ();
		}
	}

	public void HideInterstitial() {
		if (isInterstitialShow) {
			Debug.Log ("[ad] admob interstitial closed");
		}
		isInterstitialShow = false;
	}

	public void ShowInterstitialADX(string id) {
		Debug.Log ("[ad] adx interstitial " + id + " shown");
		Debug.Log ("[ad] adx interstitial closed");
		// Shown and closed within one call, so AdManager's waiting step runs before this method
		// returns.
		AdManager.ins.DelayInterCallback ();
	}

	public void HideInterstitialADX() {
	}

	// 動画を最後まで見たら報酬(admob_video_point)を渡す.
	public IEnumerator ShowRewardVideo() {
		AdManager.LockNoAD (name);
		Debug.Log ("[ad] admob reward video loaded");
		if (SoundManager.Instance != null) {
			SoundManager.Instance.MuteON ();
		}
		Debug.Log ("[ad] admob reward video shown");
		yield return null;
		Debug.Log ("[ad] admob reward video completed");
		if (SoundManager.Instance != null) {
			SoundManager.Instance.MuteOFF ();
		}
		// The reward amount is passed on as the server setting's raw string.
		AdManager.ins.adConfig.DidReward (Server.GetBind ("admob_video_point"));
		AdManager.ins.DelayInterCallback ();
		AdManager.UnlockNoAD (name);
	}
}
