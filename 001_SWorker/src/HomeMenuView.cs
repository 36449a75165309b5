/*
 * Drives the home menu: an open/close toggle that moves the panel, a native ad placed among its
 * siblings, and a reward video that starts a timed boost kept in static App fields. A tap on the
 * video button opens a yes/no dialog. On yes, SelectedHomeRewardVideo picks the video ID and
 * installs a reward action that starts the boost, then DidVerifyRewardVideo arms a one-second
 * delay that Update counts down before showing the video. Update does nothing until both tutorial
 * explanations are done.
 */
using UnityEngine;
using UnityEngine.UI;
using VelriNex;
using System;

public class HomeMenuView : MonoBehaviour {
	public GameObject objBt_Open;
	public GameObject objBt_Close;
	public GameObject objBt_RewardVideo;
	public Button uiBt_RewardVideo;
	public Image uiImg_Boosting;
	public Text uiText_Boosting;
	public string selectVideoID = string.Empty;
	public bool isTutorial = true;
	public bool validVideo = false;
	private float rewardVideoDelay = 0;
	private Action delayRewardVideoCallback;
	public float boostTime;
	public double boostUP;
	public GameObject objImg_Cover;
	public GameObject objAdProd;
	public int prodIndex = 0;

	// Use this for initialization
	void Start () {
		float.TryParse (App.GetLang("home_rewardvideo_boostTIME"), out boostTime);
		double.TryParse (App.GetLang("home_rewardvideo_boostUP"), out boostUP);
		objBt_RewardVideo.SetActive(false);

		// A missing or non-numeric bind leaves prodIndex at 0, which keeps the ad hidden even
		// after it loads.
		int.TryParse (Server.GetBind ("facebook_native_ad_prod_index", 0), out prodIndex);
		objAdProd.SetActive (false);
		FacebookManager.instance.RequestNativeAd(objAdProd, 1, null, false);
	}
	
	// Update is called once per frame
	void Update () {
		// Once both flags are set isTutorial stays false; nothing here sets it back to true.
		if (ExplainManager.Instance != null && ExplainManager.Instance.isExplainedAfterTutorial [1] && ExplainManager.Instance.isExplainedAfterTutorial [2]) {
			isTutorial = false;
		}
		if (isTutorial) {
			return;
		}
		// Returning here while the menu is open also pauses the boost countdown and the pending
		// video delay below.
		if (objBt_Close.activeSelf) {
			objBt_RewardVideo.SetActive (false);
			return;
		}
		if (FacebookManager.instance.nativeAdLists [1].nativeAdStatus == FacebookManager.NATIVE_AD_STATUS.DidLoad) {
			if (prodIndex >= 1) {
				objAdProd.SetActive (true);
				// Example: prodIndex 2 puts the ad at sibling index 3.
				objAdProd.transform.SetSiblingIndex (prodIndex+1);
			}
		} else {
			objAdProd.SetActive (false);
		}

		// 残り時間を更新
		if (App.rewardVideoBoostTime > 0) {
			App.rewardVideoBoostTime -= Time.deltaTime;
			uiImg_Boosting.enabled = true;
			// Example: boostTime 60 with 30 seconds left gives a fill of 0.5 and the text
			// 00:00:30.
			uiImg_Boosting.fillAmount = Mathf.Clamp01 (App.rewardVideoBoostTime / boostTime);
			TimeSpan t = new TimeSpan (0, 0, (int)App.rewardVideoBoostTime);
			uiText_Boosting.enabled = true;
			uiText_Boosting.text = t.ToString ();
			App.rewardVideoBoostUP = boostUP;
			uiBt_RewardVideo.interactable = false;
		} else {
			uiImg_Boosting.enabled = false;
			uiText_Boosting.enabled = false;
			App.rewardVideoBoostUP = 1;
			App.rewardVideoBoostTime = 0;
			uiBt_RewardVideo.interactable = true;
		}

		// リワードビデオを表示するかの判定
		if(Server.GetBind("show_rewardvideo_on_home", 0) == "1"){
			validVideo = AdManager.ins.VerifyOrder(Server.GetBind("reward_video_home_order", 0));
			if(validVideo){
				AdManager.instance.ConfirmLimitAction("home_rewardvideo", delegate(bool res) {
					if(res){ objBt_RewardVideo.SetActive(true); }
					else{ objBt_RewardVideo.SetActive(false); }
				});
			}else{
				objBt_RewardVideo.SetActive(false);
			}
		}


		if (rewardVideoDelay > 0) {
			rewardVideoDelay -= Time.deltaTime;
				// The video shows on the frame the countdown passes below zero, about one second
				// after it was armed.
				if (rewardVideoDelay < 0) {
					rewardVideoDelay = 0;
					if (selectVideoID != string.Empty) {
						AdManager.ins.ShowRewardVideoByType (selectVideoID);
					}
				}
		}
		
	}

	public void Action_MenuOpen(){
		this.objBt_Open.SetActive (false);
		this.objBt_Close.SetActive (true);
		this.objImg_Cover.SetActive (true);
		Vector3 p = this.transform.position;
		p.y = 3f;
		this.transform.position = p;
	}

	public void Action_MenuClose(){
		this.objBt_Open.SetActive (true);
		this.objBt_Close.SetActive (false);
		this.objImg_Cover.SetActive (false);
		Vector3 p = this.transform.position;
		p.y = 0f;
		this.transform.position = p;
	}

	/// <summary>
	/// A "no" answer leaves everything unchanged.
	/// </summary>
	private void SelectedHomeRewardVideo(bool res){
		if (!res)
			return;
		
		selectVideoID = AdManager.ins.GetRewardVideoOrder(Server.GetBind("reward_video_home_order", 0));
		if (selectVideoID == string.Empty) { 
			Debug.Log("Not Found Video ID : " + Server.GetBind("reward_video_home_order", 0));
			return;
		}

		// The reward action is installed before the video is shown, and it sets the boost to the
		// full boostTime whenever it runs.
		AdManager.ins.adConfig.customRewardAction = () => {
			App.rewardVideoBoostTime = boostTime;
		};

		DidVerifyRewardVideo(true);
	}
		
	public void Action_RewardVideo(){
		// While a boost runs no new video can be requested, matching the button being
		// non-interactable in Update.
		if (App.rewardVideoBoostTime > 0)
			return;

		DialogManager.instance.SetLabel ("YES", "NO", "CLOSE");
		DialogManager.instance.ShowSelectDialog (App.GetLang ("home_rewardvideo_text"), SelectedHomeRewardVideo);
	}

    private void DidVerifyRewardVideo(bool showable) {
		if(showable){
		    rewardVideoDelay = 1.0f;
        }else{
			DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
			DialogManager.instance.ShowSubmitDialog(
				Server.GetBind("limitRewardVideo_limit_mes_"+User.languageFile, 0).Replace (
					"%newline%", Environment.NewLine), 
				delegate(bool res) {
			});
		}
    }
}
