using UnityEngine;
using System.Collections;
using NoahUnity;
using VelriNex;

/// <summary>
/// Noah Manager.
/// </summary>
public class AD_NoahManager : MonoBehaviour, NoahHandlerInterface
{

	public static AD_NoahManager instance;

	public static string consumer_key = string.Empty;

	public static string secret_key = string.Empty;

	public static string action_id = string.Empty;

	public static string[] video_zone_ids;

	public static string video_api_id = string.Empty;

	public static bool isConnected;
	/// <summary>
	/// Banner Flag
	/// </summary>
	public bool isBannerShow;
	public bool isBannerTop;
	public bool isBannerTopToDown;
	public bool isHideForAutoRate;
	public bool isHideForClose;
	public bool isShowingBanner;
	public float bannerX;

	public bool initedRewardVideo;
	public bool loadingRewardVideo;
	public float timerLoadingRewardVideo;
	public float timeoutLoadingRewardVideo;

	string retryFuncName = string.Empty;
	private System.Action retryFunc;
	private System.Action OKFunc;

	private System.Action FailFunc;
	private bool isInitStart;

	/// <summary>
	/// Connect Flag.
	/// </summary>
	private bool isNoahConnectFlag;

	private int retryCnt;

	void Update()
	{
		// Server Data
		if (!isInitStart && ServerManager.instance.isServerInited) {
			if (Server.GetBind("noah_appkey") != string.Empty) {
				isInitStart = true;
				isNoahConnectFlag = true;

				consumer_key = Server.GetBind("noah_appkey");
				secret_key = Server.GetBind("noah_seckey");
				action_id = Server.GetBind("noah_offerkey");
				video_api_id = Server.GetBind("noah_video_api_id");
				video_zone_ids = Server.GetBind("noah_video_zone_ids").Split("|"[0]);

				isBannerTop = Server.GetBind("is_noah_banner_top") == "1";
				isBannerTopToDown = Server.GetBind("is_noah_banner_top_to_down") == "1";
				isBannerShow = Server.GetBind("banner_rate_jp_noah") != "0";

				float.TryParse(Server.GetBind("noah_interstitial_timeout"),out timeoutLoadingRewardVideo);
				float.TryParse(Server.GetBind("noah_banner_x"),out bannerX);
			}
		}

		if (!isInitStart) {
			return;
		}

		if (loadingRewardVideo) {
			if (timerLoadingRewardVideo < 0) {
				loadingRewardVideo = false;
				IndicatorManager.instance.Hide(gameObject);
				AdManager.UnlockNoAD(name);
				ServerManager.instance.ServerErrorDialog();
			} else {
				timerLoadingRewardVideo -= Time.deltaTime;
			}
		}

		if (isNoahConnectFlag) {
			isConnected = false;
			isNoahConnectFlag = false;
			Debug.Log("Noah Connect Start");
			Noah.Instance.SetDebugMode2(false);
			SetRetry(delegate() {
				#if UNITY_ANDROID && NORATE
				Noah.Instance.Connect(consumer_key, secret_key, action_id, null, null, Noah.StoreType.GOOGLE_PLAY);
				#else
				Noah.Instance.Connect(consumer_key, secret_key, action_id, null, null);
				#endif
			}
			, delegate() {
				Debug.Log("Noah Connect Finished");
				_SetGUID();
			}
			, delegate() {
				Debug.Log("Noah Failed Connect_Commit");
			});

		}

		if ( (IDManager.instance != null) && !initedRewardVideo) {
			Debug.Log("[Noah] Init Reward Video");
			if (Server.GetBind("noah_video_debug") == "1") {
				if (IDManager.instance.trackingID == string.Empty) {
					return;
				}
				Noah.Instance.NoahGlossomAddTestDevice(IDManager.instance.trackingID);
			}
			initedRewardVideo = true;
			Noah.Instance.NoahGlossomSetUserIdentifier(SystemInfo.deviceUniqueIdentifier);
			Noah.Instance.NoahGlossomConfigureWithAppId(video_api_id,video_zone_ids.Length,video_zone_ids, GlossomVideoAvailabilityChangeCallBack);
		}


	}

	void _SetGUID()
	{
		SetRetry(delegate() {
			Noah.Instance.SetGUID(SystemInfo.deviceUniqueIdentifier,null);
		}, delegate() {
			Debug.Log("Noah SetGUID Finished");
			isConnected = true;
		}, delegate() {
			Debug.Log("Noah Failed SetGUID");
		});
	}

	void SetRetry(System.Action callback, System.Action OKCallback, System.Action FailCallback)
	{
		retryCnt = 0;
		retryFunc = callback;
		OKFunc = OKCallback;
		FailFunc = FailCallback;
		retryFunc();
	}

	void Retry()
	{
		if (retryFunc == null) {
			Debug.LogError("Noah Not Set retryFunc");
			return;
		}
		retryCnt++;
		if (retryCnt > 3) {
			retryCnt = 0;
			FailFunc();
			return;
		}
		Debug.Log("Noah " + retryFuncName + "/retry cnt:" + retryCnt);
		retryFunc();
	}

	void OK()
	{
		retryCnt = 0;
		OKFunc();
	}

	void _ShowBanner()
	{
		if (!isConnected) {
			return;
		}
		if (!isBannerShow) {
			return;
		}
		if (isShowingBanner) {
			return;
		}
		if (isHideForClose) {
			return;
		}

		Noah.BannerSize bs;
		if (Application.platform == RuntimePlatform.Android) {
			bs = Noah.BannerSize.SizeStandardFillParentWidth;
		} else {
			bs = Noah.BannerSize.SizeStandard;
		}

		Vector2 bannerSize = Noah.Instance.GetBannerSize(bs);


		float y = 0;
		if (!isBannerTop) {
			y = Screen.height - bannerSize.y;
		}

		if (isBannerTopToDown) {
			Noah.Instance.SetBannerEffect(Noah.BannerEffect.EffectDown);
		} else {
			Noah.Instance.SetBannerEffect(Noah.BannerEffect.EffectUp);
		}

		SetRetry(delegate() {
			Noah.Instance.ShowBannerView(bs, bannerX*Screen.width, y, null);
		}, delegate() {
		}, delegate() {
		});
	}

	public void OnApplicationPause(bool flag)
	{
		if (flag) {
			// 中断する際は必ず呼び出す
			if (isConnected) {
				HideBanner();
				Noah.Instance.Suspend();
			}
		} else {
			isShowingBanner = false;
			if (isConnected) {
				Noah.Instance.Resume();
			}
			isNoahConnectFlag = true;
		}
	}

	public void OnDestroy()
	{
		if (instance != this) {
			return;
		}
		Noah.Instance.Suspend();
		isHideForAutoRate = true;
		Noah.Instance.Close();
	}

	#region NoahHandlerInterface
	public void On15minutes()
	{
	}

	public void OnCommit(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		string action_id = decodedJson["action_id"].ToString();
		Debug.Log("Noah OnCommit\n" + Noah.ConvertResultState(int.Parse(result)) + "\n" + action_id);
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Debug.Log("Noah 未接続");
			Retry();
			break;
		case Noah.ResultState.Failure:
			Debug.Log("Noah インストールアクション元はなし");
			OK();
			break;
		case Noah.ResultState.Success:
			Debug.Log("Noah Commit Inited");
			OK();
			break;
		case Noah.ResultState.CommitOver:
			Debug.Log("Noah すでにcommit成功済み");
			OK();
			break;
		}
	}

	public void OnConnect(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("Noah OnConnect\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Debug.Log("Noah.ResultState.Unconnected");
			Retry();
			break;
		case Noah.ResultState.Failure:
			Debug.Log("Noah.ResultState.Failure");
			Retry();
			break;
		case Noah.ResultState.Success:
			Debug.Log("Noah Inited");
			OK();
			break;
		}
	}

	public void OnDelete(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnDelete\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		}
	}

	public void OnGetPoint(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		string point = decodedJson["point"].ToString();
		Debug.Log("OnGetPoint\n" + Noah.ConvertResultState(int.Parse(result)) + "\n" + point);
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		}
	}

	public void OnGUID(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnGUID\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		}
	}

	public void OnPurchased(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		string goods_count = decodedJson["goods_count"].ToString();
		string message = "OnPurchased\n" + Noah.ConvertResultState(int.Parse(result));
		if (int.Parse(goods_count) > 0) {
			for (int i = 0; i < int.Parse(goods_count); i++) {
				message = message + "\n" + decodedJson["goods_id" + i].ToString();
			}
		}

		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		}
	}

	public void OnUsedPoint(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		string point = decodedJson["point"].ToString();
		Debug.Log("OnUsedPoint\n" + Noah.ConvertResultState(int.Parse(result)) + "\n" + point);


		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		case Noah.ResultState.Mismatching:
			OK();
			break;
		case Noah.ResultState.LackOfPoint:
			OK();
			break;
		}
	}

	public void OnBannerView(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnBannerView\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			isHideForAutoRate = false;
			isShowingBanner = false;
			Retry();
			break;
		case Noah.ResultState.Failure:
			isHideForAutoRate = false;
			isShowingBanner = false;
			Retry();
			break;
		case Noah.ResultState.Success:
			isHideForAutoRate = false;
			isShowingBanner = true;
			OK();
			break;
		case Noah.ResultState.Ok:
			isHideForAutoRate = false;
			isShowingBanner = true;
			OK();
			break;
		case Noah.ResultState.Close:
			isShowingBanner = false;
			Debug.Log("Noah Banner Close");
			if (isHideForAutoRate) {
				Debug.Log("Hide Noah Banner For Auto Rate");
			} else {
				Debug.Log("Hide Noah Banner For Close");
				isHideForClose = true;
			}
			OK();
			break;
		case Noah.ResultState.Change:
			OK();
			break;
		}
	}

	public void OnReview(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnReview\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		case Noah.ResultState.Ok:
			OK();
			break;
		case Noah.ResultState.Close:
			OK();
			break;
		}
	}

	public void OnRewardView(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnRewardView\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Unconnected:
			Retry();
			break;
		case Noah.ResultState.Failure:
			Retry();
			break;
		case Noah.ResultState.Success:
			OK();
			break;
		}
	}

	public void OnOffer(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnOffer\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Success:
			break;
		case Noah.ResultState.Close:
			break;
		}
	}

	public void OnShop(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		if (decodedJson == null) {
			return;
		}
		string result = decodedJson["result"].ToString();
		Debug.Log("OnShop\n" + Noah.ConvertResultState(int.Parse(result)));
		switch (Noah.ConvertResultState(int.Parse(result))) {
		case Noah.ResultState.Success:
			break;
		case Noah.ResultState.Close:
			break;
		}
	}

	public void NoahBannerWallViewControllerDidFnish(string arg)
	{

	}

	public void NoahOfferViewControllerDidDisappear(string arg)
	{
		if (AdManager.ins != null) {
			AdManager.ins.HideInterstitial();
			AdManager.ins.DeactiveInterstitial(1);
		}
	}

	public void OnBannerClickOfferUnity(string arg)
	{

	}

	public void OnWidgetOpenUnity(string arg)
	{

	}

	public void OnWidget(string arg)
	{

	}

	public void OnGlossomVideoAvailabilityChange(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		GlossomVideoAvailabilityChangeCallBack(decodedJson);
	}

	public void OnGlossomVideoPlay(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		GlossomVideoPlayCallBack(decodedJson);
	}

	public void OnGlossomVideoReward(string arg)
	{
		Hashtable decodedJson = NewJSON.JsonDecode(arg) as Hashtable;
		GlossomVideoRewardCallBack(decodedJson);
	}

	#endregion
	#region Reward Video

	/// <summary>
	/// Shows the reward video.
	/// </summary>
	public void ShowRewardVideo()
	{
		Debug.Log("[Noah] ShowRewardVideo");
		Noah.Instance.NoahGlossomShowRewardVideo(video_zone_ids[0],GlossomVideoPlayCallBack,GlossomVideoRewardCallBack);
		IndicatorManager.instance.Show(gameObject);
		AdManager.LockNoAD(name);
		timerLoadingRewardVideo = timeoutLoadingRewardVideo;
		loadingRewardVideo = true;
	}

	/// <summary>
	/// Glossoms the video availability change call back.
	/// Init
	/// </summary>
	/// <param name="hashTable">Hash table.</param>
	private void GlossomVideoAvailabilityChangeCallBack(Hashtable hashTable) {

		loadingRewardVideo = false;
		IndicatorManager.instance.Hide(gameObject);
		if (hashTable == null) {
			return;
		}

		string result = hashTable["result"].ToString();
		string zoneId = hashTable["zoneId"].ToString();
		Noah.ResultGlossomState resultType = (Noah.ResultGlossomState)System.Enum.Parse(typeof(Noah.ResultGlossomState), result);
		switch (resultType) {
		case Noah.ResultGlossomState.VideoIsRadey:
			break;
		case Noah.ResultGlossomState.VideoIsNotRadey:
			AdManager.UnlockNoAD(name);
			break;
		}
		string message = "OnVideoAdsAvailabilityChange" + "\n" + resultType;
		Debug.Log("OnVideoAdsAvailabilityChange" + message);
	}

	private void GlossomVideoPlayCallBack(Hashtable hashTable) {

		loadingRewardVideo = false;
		IndicatorManager.instance.Hide(gameObject);
		if (hashTable == null) {
			return;
		}

		string result = hashTable["result"].ToString();
		string zoneId = hashTable["zoneId"].ToString();
		
		Noah.ResultGlossomState resultType = (Noah.ResultGlossomState)System.Enum.Parse(typeof(Noah.ResultGlossomState), result);
		switch (resultType) {
		case Noah.ResultGlossomState.VideoStartPlay:
			if (SoundManager.Instance != null) {
				SoundManager.Instance.MuteON();
			}
			break;
		case Noah.ResultGlossomState.VideoFinish:
			if (SoundManager.Instance != null) {
				SoundManager.Instance.MuteOFF();
			}
			break;
		}
		string message = "OnVideoAdsPlay" + "\n" + resultType;
		Debug.Log("OnVideoAdsPlay" + message);
	}

	private void GlossomVideoRewardCallBack(Hashtable hashTable) {

		loadingRewardVideo = false;
		IndicatorManager.instance.Hide(gameObject);
		AdManager.UnlockNoAD(name);

		if (hashTable == null) {
			return;
		}

		string result = hashTable["result"].ToString();
		Noah.ResultGlossomState resultType = (Noah.ResultGlossomState)System.Enum.Parse(typeof(Noah.ResultGlossomState), result);
		switch (resultType) {
		case Noah.ResultGlossomState.VideoRewardSuccess:
			AdManager.ins.adConfig.DidReward(Server.GetBind("noah_video_point"));
			break;
		case Noah.ResultGlossomState.VideoRewardNotSuccess:
			break;
		}
		string message = "OnVideoAdsReward" + "\n" + resultType;
		Debug.Log("OnVideoAdsReward" + message);
	}

	#endregion

	#region Wall

	/// <summary>
	/// Checks whether the wall can be opened.
	/// </summary>
	/// <returns><c>true</c>, if the wall can be opened, <c>false</c> otherwise.</returns>
	public bool IsOpenWallCheck()
	{
		return Noah.Instance.GetOfferFlag();
	}

	/// <summary>
	/// Opens the wall.
	/// </summary>
	public void OpenWall()
	{
		if (AdManager.ins != null) {
			AdManager.ins.DeactiveInterstitial(1);
		}
		Noah.Instance.Offer(SystemInfo.deviceUniqueIdentifier, Noah.Orientation.Portrait, null);
	}

	#endregion

	#region Banner

	/// <summary>
	/// バナーを表示する
	/// </summary>
	public void ShowBanner()
	{
		_ShowBanner();
	}

	/// <summary>
	/// バナーを非表示にする
	/// </summary>
	public void HideBanner()
	{
		if (!isShowingBanner) {
			return;
		}
		isHideForAutoRate = true;

		Noah.Instance.CloseBanner();
	}

	#endregion

	public void Awake()
	{
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		name = "Noah";

		Screen.sleepTimeout = 0;
		isConnected = false;
	}

}
