/*
 * Runs ad display for the app: it picks banner and interstitial networks at random, weighted by
 * rates that server binds supply, and hands the choice to each network's manager. A coroutine
 * started from Start waits for server binds, parses counters and ranges, shows the start
 * interstitial and then loops forever over alert dialogs driven by a seconds clock (gameTime).
 * That clock is reset from a server time request, both at start and on every pause or resume, and
 * advanced from the device clock between syncs. Update works through the shared request queue,
 * counts down the interstitial delay and the banner pause, and starts a banner change every
 * bannerAdSwitchingSeconds. A single pending callback slot (delayCallback) is fired when an
 * interstitial is skipped, closed or hidden, and per-action limits are kept in PlayerPrefs by
 * ConfirmLimitAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using VelriNex;

public class AdManager : MonoBehaviour, IRecieverMessage
{
	/// <summary>
	/// 広告の優先表示タイプ.
	/// WARN:この列挙型を変えてもプログラムには反映されませんので絶対注意!!
	/// </summary>
	public enum BannerTypes
	{
		ADMOB,
		AMOAD,
		AMOAD_WEBVIEW,
		NOAH,
		ADSTIR,
		ADSTIR_GOOGLEADX,
		FACEBOOK,
		FACEBOOK_NATIVE,
	}

	public enum InterTypes
	{
		ADMOB,
		AMOAD,
		AMOAD_WEBVIEW,
		CHARTBOOST,
		CHARTBOOST_VIDEO,
		ADSTIR,
		ADSTIR_VIDEO,
		ADSTIR_GOOGLEADX,
		NOAH_VIDEO,
		ADMOB_VIDEO,
		FACEBOOK,
		FACEBOOK_VIDEO,
	}

	/// <summary>
	/// One queued HTTP request: the WWW handle, the callback that receives the response text with
	/// param, and optional parameters that are passed back to the callback.
	/// </summary>
	public struct RequestData
	{
		public WWW www;
		public Action<string, Dictionary<string, string>> action;
		public Dictionary<string, string> param;
	}

	/// <summary>
	/// Set by the first Start to run; later copies destroy their own GameObject, so every caller
	/// shares this one instance.
	/// </summary>
	public static AdManager ins = null; // instance
	public static AdManager instance
	{
		get
		{
			return ins;
		}
	}
	/// <summary>
	/// Set to true only by the callback of the start interstitial, so it becomes true when that
	/// interstitial is skipped, closed or hidden.
	/// </summary>
	public bool isInited = false;

	[NonSerialized]
	public string interstitial_type = "start_inter";
	/// <summary>
	/// Passed as the callback for total-production interstitials, so it runs when such an
	/// interstitial is skipped or closed.
	/// </summary>
	public Action OnShowTotalProdInter;

	/// <summary>
	/// Server time in seconds, as parsed from the time request's response text; stays 0 if the text
	/// does not parse.
	/// </summary>
	public long baseTime = 0;
	public long gameTime = 0; // cashの値
	public float deviceTime = 0f; // 端末の経過時間

	public bool noAD = false;
	/// <summary>
	/// Holds the network last drawn by GetRewardVideoOrder, so a later call with useCache reuses
	/// the same network.
	/// </summary>
	public static string cacheRewardVideoOrder = string.Empty;
	/// <summary>
	/// The four alert fields below hold gameTime values: the alert shows while its interval is at
	/// or above gameTime, and the app quits once a non-zero auto-exit time is reached.
	/// </summary>
	public long cheatAlertShowInterval = 0;
	public long cheatAlertAutoExit = 0;
	public long oldCheatAlertDialogTime = 0;
	public long limitAlertShowInterval = 0;
	public long limitAlertAutoExit = 0;
	public long oldLimitAlertDialogTime = 0;

	/// <summary>
	/// Format keys for the server binds that carry the rates, built from the language file, the
	/// interstitial kind and the network name.
	/// </summary>
	private readonly string BANNER_RATE_KEY = "banner_rate_{0}_{1}";
	private readonly string INTER_RATE_KEY = "inter_rate_{0}_{1}_{2}";
	private readonly string BANNER_AD_SWITCHING_SECONDS_KEY = "banner_ad_switching_seconds";
	private readonly string AI_RANGE_KEY = "autoprod_interstitial_range"; // AIのレンジ
	private readonly string AI_CNT_KEY = "autoprod_interstitial_cnt"; // AIの再生カウント
	private readonly string PAUSE_CNT_KEY = "pause_interstitial_cnt"; // ポーズインター用カウント
	private readonly string URL_TIME = "https://app-server.example/library/login_api/time.php"; // サーバ時間取得

	// 広告タイプ文字列
	private readonly string[] bannerTypeNames = {
		"admob",
		"amoad",
		"amoad_webview",
		"noah",
		"adstir",
		"adstir_googleadx",
		"facebook",
		"facebook_native"
	};

	/// <summary>
	/// Indexed in the same order as InterTypes, so an enum value can be used directly as an index
	/// here and into the rate arrays.
	/// </summary>
	private readonly string[] interTypeNames = {
		"admob",
		"amoad",
		"amoad_webview",
		"chartboost",
		"chartboost_video",
		"adstir",
		"adstir_video",
		"adstir_googleadx",
		"noah_video",
		"admob_video",
		"facebook",
		"facebook_video"
	};

	private readonly string PATH_MASTER_TOTAL_PROD_INTER = "{0}/{1}/{2}/MasterTotalProdInter.csv";
	/// <summary>
	/// Base for turning gameTime seconds into yyyyMMddHHmmss numbers in ConfirmLimitAction; both
	/// sides of each comparison use this same base.
	/// </summary>
	private readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Dialog IDs returned by DialogManager, with -1 meaning that no alert dialog is open.
	/// </summary>
	private int cheatAlertID = -1;
	private int limitAlertID = -1;

	private bool isShowBanner = true; // 強制非表示フラグ
	/// <summary>
	/// Index of the banner network currently shown, or -1 after HideBanner has finished.
	/// </summary>
	private int oldShowBannerID = -1;
	private int nowShowBannerID = -1;
	/// <summary>
	/// gameTime at which Update next starts ShowBanner; starting at 1 means the first banner comes
	/// once gameTime passes 1.
	/// </summary>
	private long oldBannerTime = 1;
	private int bannerAdSwitchingSeconds = 0; // バナーの広告切り替え用秒数
	/// <summary>
	/// Set while a ShowBanner coroutine is between choosing a network and showing it, so
	/// overlapping calls end at once.
	/// </summary>
	private bool isBannerChangeTransaction = false;

	/// <summary>
	/// Network index and interstitial kind chosen by ShowInterstitial, kept until Update's delay
	/// runs out and calls ShowInterByType.
	/// </summary>
	private int selectAdInter = 0;
	private string selectAdInterType = string.Empty;

	// インター表示抑制用
	private float delayInter = 0f;
	/// <summary>
	/// Countdown (delayInter) and its configured length; ShowInterstitial uses 0.1 seconds when the
	/// configured value is zero or less.
	/// </summary>
	private float delayInterTime = 0f; // the server's delay_inter_time
	/// <summary>
	/// Only one pending callback is held; a new non-null callback passed to ShowInterstitial
	/// replaces any that has not fired yet.
	/// </summary>
	private Action delayCallback = null;
	private float interDeactiveTimer = 0f;

	/// <summary>
	/// Range bounds come in pairs, lower then upper, so range i uses entries i*2 and i*2+1; the
	/// counters and their maxima use index i.
	/// </summary>
	private int[] autoProdRange;
	private int[] autoProdCntMAX;
	private int[] autoProdCnt;
	private int pauseCnt = 0;
	private int pauseCntMAX = 1;
	private bool initedTotalProdInter = false;
	private double totalProdOld = 0;
	private double[] totalProdTarget;
	private int totalProdLv = 0;
	private int totalProdMax = 0;
	private int tap_interstitial_cnt = 50;
	private int tapCnt = 0;
	private string careward_key = string.Empty;
	private string tapjoy_stage_cpe = string.Empty;
	private List<RequestData> requestQueue = new List<RequestData>();

	/// <summary>
	/// A list rather than a set, so the same key can be locked twice and then needs two unlocks
	/// before ads return.
	/// </summary>
	private static List<string> noADLockList = new List<string>(); // 広告を表示しないためのストック

	public AdConfig adConfig = new AdConfig();

	public static void LockNoAD(string key)
	{
		noADLockList.Add(key);
	}

	public static void UnlockNoAD(string key)
	{
		// Removes only one occurrence of the key; removing a key that is not in the list changes
		// nothing.
		noADLockList.Remove(key);
	}

	public static bool IsLockingNoAD()
	{
		return (noADLockList.Count >= 1);
	}

	/// <summary>
	/// A "Close" message closes any interstitial and, through HideInterstitial, fires the pending
	/// callback.
	/// </summary>
	public void OnRecieve(string callFuncName, GameObject sender, string param)
	{
		if (callFuncName == "Close")
		{
			HideInterstitial();
		}
	}

	/// <summary>
	/// Hides the banner and blocks ShowInterstitial until Update has counted the timer down, at
	/// which point it resumes the banner.
	/// </summary>
	public void DeactiveInterstitial(float interDeactiveTime = 1f)
	{
		PauseShowingBanner();
		interDeactiveTimer = interDeactiveTime;
	}

	/// <summary>
	/// Clears the slot after invoking, so each stored callback runs at most once.
	/// </summary>
	public void DelayInterCallback()
	{
		if (delayCallback != null)
		{
			delayCallback.Invoke();
			delayCallback = null;
		}
	}

	public void PauseShowingBanner()
	{
		isShowBanner = false;
		StartCoroutine(HideBanner());
	}

	public void ResumeShowingBanner()
	{
		isShowBanner = true;
		StartCoroutine(ShowBanner());
	}

	/// <summary>
	/// Rebuilds a "|" separated network list; with wall set, "noah" is dropped when the Noah wall
	/// check fails, so "admob|noah|adstir" becomes "admob|adstir". Empty entries are kept, and Trim
	/// removes the trailing separator added by the loop.
	/// </summary>
	public string GetOrder(string order, bool wall = false)
	{
		string[] entries = order.Split("|"[0]);

		order = string.Empty;
		for (int i = 0; i < entries.Length; i++)
		{
			if (wall)
			{
				if (entries[i] == "noah" && !AD_NoahManager.instance.IsOpenWallCheck())
				{
					continue;
				}
			}

			order += entries[i];
			order += "|";
		}
		order = order.Trim('|');
		return order;
	}

	public bool VerifyOrder(string order)
	{
		if (GetOrder(order) == string.Empty)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The empty-order check comes before the cache check, so an order that filters to nothing
	/// always yields an empty string, even with useCache.
	/// </summary>
	public string GetRewardVideoOrder(string order, bool useCache = false)
	{
		order = GetOrder(order);
		if (order == string.Empty)
		{
			return string.Empty;
		}

		if (useCache)
		{
			return cacheRewardVideoOrder;
		}

		// Empty entries are removed before the draw; the integer Random.Range excludes its upper
		// bound, so each of the n names has an equal chance.
		string[] orders = order.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
		cacheRewardVideoOrder = orders[UnityEngine.Random.Range(0, orders.Length)];
		return cacheRewardVideoOrder;
	}

	public void ShowRewardVideo(string order, bool useCache = false)
	{
		string type = GetRewardVideoOrder(order, useCache);
		if (type == string.Empty)
		{
			return;
		}

		ShowRewardVideoByType(type);
	}

	/// <summary>
	/// With no dialog text for the ad key, the limit check runs at once; otherwise only a YES
	/// answer reaches it, and NO leaves DidVerifyRewardVideo uncalled.
	/// </summary>
	public void PopupBeforeRewardVideo(string adKey, string limitActionKey, Action<bool> DidVerifyRewardVideo)
	{
		if (App.GetLang(adKey + "_reward_dialog_text") == string.Empty)
		{
			ins.ConfirmLimitAction(limitActionKey, DidVerifyRewardVideo);
		}
		else
		{
      DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
			// The dialog text is a format string whose placeholder is filled with the reward
			// contents for the "<adKey>_video_point" bind, which defaults to 0.
			DialogManager.instance.ShowSelectDialog(string.Format(App.GetLang(adKey + "_reward_dialog_text"), ins.adConfig.GetRewardContents(Server.GetBind(adKey + "_video_point", 0))), delegate(bool res) {
				if (res)
				{
					ins.ConfirmLimitAction(limitActionKey, DidVerifyRewardVideo);
				}
			});
		}
	}

	void Start()
	{
		if (ins != null)
		{
			Destroy(gameObject);
			return;
		}

		ins = this;
		DontDestroyOnLoad(gameObject);
		gameObject.name = "AdManager";
		Screen.fullScreen = false;
		StartCoroutine(Init());
	}

	/// <summary>
	/// Waits until the server is initialised and the banner switching bind is non-empty, because
	/// every parse below reads server binds.
	/// </summary>
	private IEnumerator Init()
	{
		while (!ServerManager.instance.isServerInited)
		{
			yield return null;
		}

		while (Server.GetBind(BANNER_AD_SWITCHING_SECONDS_KEY) == string.Empty)
		{
			yield return null;
		}

		int.TryParse(Server.GetBind(BANNER_AD_SWITCHING_SECONDS_KEY), out bannerAdSwitchingSeconds);
		int.TryParse(Server.GetBind(PAUSE_CNT_KEY), out pauseCntMAX);
		float.TryParse(Server.GetBind("delay_inter_time"), out delayInterTime);
		// AI range format is "low-high|low-high"; an empty entry is skipped and its pair stays
		// 0-0, and an empty bind still yields one entry.
		string[] ranges = Server.GetBind(AI_RANGE_KEY).Split("|"[0]);
		if (ranges.Length >= 1)
		{
			autoProdRange = new int[ranges.Length * 2];
			for (int i = 0; i < ranges.Length; i++)
			{
				if (ranges[i] == string.Empty)
				{
					continue;
				}

				string[] range = ranges[i].Split("-"[0]);
				autoProdRange[i * 2] = int.Parse(range[0]);
				autoProdRange[i * 2 + 1] = int.Parse(range[1]);
			}
		}

		// Count list is "n|n", one maximum per range above, in the same order.
		ranges = Server.GetBind(AI_CNT_KEY).Split("|"[0]);
		if (ranges.Length >= 1)
		{
			autoProdCnt = new int[ranges.Length];
			autoProdCntMAX = new int[ranges.Length];
			for (int i = 0; i < ranges.Length; i++)
			{
				if (ranges[i] == string.Empty)
				{
					continue;
				}

				autoProdCntMAX[i] = int.Parse(ranges[i]);
			}
		}

		// Both ad managers must exist before the start interstitial is requested.
		while (AD_AdMob.ins == null) { yield return null; }
		while (AD_NoahManager.instance == null) { yield return null; }

		AdstirVideoReward.instance.Init("inter_spot_ids");
		// The callback is stored in delayCallback, so isInited turns true whenever the start
		// interstitial is skipped or closed.
		AdManager.ins.ShowInterstitial("start_inter", delegate { isInited = true; });
		// A missing or non-numeric bind keeps the default of 50 taps.
		if (!int.TryParse(Server.GetBind("tap_interstitial_cnt"), out tap_interstitial_cnt))
		{
			tap_interstitial_cnt = 50;
		}
		careward_key = Server.GetBind("careward_key");
		tapjoy_stage_cpe = Server.GetBind("tapjoy_stage_cpe");

		// サーバ時間取得.
		RequestData request = new RequestData();
		// The first server time request; until its response is processed, gameTime advances from 0
		// by device seconds only.
		request.www = new WWW(URL_TIME);
		request.action = (text, p) =>
		{
			long.TryParse(text, out baseTime);
			gameTime = baseTime;
			deviceTime = Time.realtimeSinceStartup;
		};
		requestQueue.Add(request);

		// Never returns, so Init stays suspended inside the alert loop for the object's lifetime.
		yield return StartCoroutine(IUpdate());
	}

	private IEnumerator IUpdate()
	{
		while (true)
		{
			yield return null;

			SyncTimer();

			// oldLimitAlertDialogTime is set one second ahead, so the dialog method is called at
			// most once per gameTime second while the alert window is open.
			if (limitAlertShowInterval >= gameTime)
			{
				if (oldLimitAlertDialogTime < gameTime)
				{
					oldLimitAlertDialogTime = gameTime + 1;
					LimitAlertDialog();
				}
			}
			else if (limitAlertID >= 0)
			{
				// Once the window has passed, an open dialog is dismissed.
				DialogManager.instance.DissmissDialog(limitAlertID);
			}

			if (cheatAlertShowInterval >= gameTime)
			{
				if (oldCheatAlertDialogTime < gameTime)
				{
					oldCheatAlertDialogTime = gameTime + 1;
					CheatAlertDialog();
				}
			}
			else if (cheatAlertID >= 0)
			{
				DialogManager.instance.DissmissDialog(cheatAlertID);
			}

			// An auto-exit time of 0 means no auto-exit; any positive value quits the app as soon
			// as gameTime reaches it.
			if (limitAlertAutoExit > 0 && limitAlertAutoExit <= gameTime)
			{
				Application.Quit();
			}

			if (cheatAlertAutoExit > 0 && cheatAlertAutoExit <= gameTime)
			{
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Nothing runs before the server is initialised, and with no network the server error dialog
	/// is raised and the rest of the frame is skipped, queue processing included.
	/// </summary>
	void Update()
	{
		if (!ServerManager.instance.isServerInited)
		{
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			ServerManager.instance.ServerErrorDialog();
			return;
		}

		ProcessRequest();
		// Read every frame, so a change to the no_ad value takes effect on the next
		// ShowInterstitial or ShowBanner call.
		noAD = GV.GetBool("no_ad");

		if (interDeactiveTimer > 0f)
		{
			interDeactiveTimer -= Time.deltaTime;
			if (interDeactiveTimer <= 0f)
			{
				ResumeShowingBanner();
			}
		}

		// When the countdown set by ShowInterstitial runs out, the chosen network is shown and the
		// loading indicator is hidden.
		if (delayInter > 0f)
		{
			delayInter -= Time.deltaTime;
			if (delayInter <= 0f)
			{
				ShowInterByType(selectAdInter, selectAdInterType);
				IndicatorManager.instance.Hide(gameObject);
			}
		}

		// Example: with 30 switching seconds and gameTime 100, the next change starts after
		// gameTime passes 130.
		if (oldBannerTime < gameTime)
		{
			oldBannerTime = gameTime + bannerAdSwitchingSeconds;
			StartCoroutine(ShowBanner());
		}
	}

	/// <summary>
	/// Time is paused on every call, even when the dialog is already open and the method returns
	/// early.
	/// </summary>
	private void LimitAlertDialog()
	{
		Time.timeScale = 0f;
		if (limitAlertID >= 0)
		{
			return;
		}

    DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
		// Closing the dialog restarts time; it then either quits or ends the alert window and
		// calls AltAdMob, depending on the close-exit bind.
		limitAlertID = DialogManager.instance.ShowSubmitDialog(string.Empty, Server.GetBind("admob_limit_alert_mes"), (b) =>
		{
			limitAlertID = -1;
			Time.timeScale = 1f;
			if (Server.GetBind("admob_limit_alert_close_exit") == "1")
			{
				Application.Quit();
			}
			else
			{
				limitAlertShowInterval = 0;
				AltAdMob();
			}
		});
	}

	private void CheatAlertDialog()
	{
		Time.timeScale = 0f;
		if (cheatAlertID >= 0)
		{
			return;
		}

    DialogManager.instance.SetLabel("YES", "NO", "CLOSE");
		cheatAlertID = DialogManager.instance.ShowSubmitDialog(string.Empty, Server.GetBind("cheat_alert_mes"), (b) =>
		{
			cheatAlertID = -1;
			Time.timeScale = 1f;
			if (Server.GetBind("cheat_alert_close_exit") == "1")
			{
				Application.Quit();
			}
			else
			{
				cheatAlertShowInterval = 0;
			}
		});
	}

	/// <summary>
	/// Checks the urgent switch binds in order and uses only the first one set to "1"; if none is
	/// set, nothing is shown.
	/// </summary>
	private void AltAdMob()
	{
		if (Server.GetBind("urgent_switch_admob_to_adstir_video") == "1")
		{
			Debug.Log("Switch To Adstir Video");
			ShowInterAdStirVideo();
		}
		else if (Server.GetBind("urgent_switch_admob_to_adstir_inter") == "1")
		{
			Debug.Log("Switch To Adstir Inter");
			ShowInterAdStir();
		}
		else if (Server.GetBind("urgent_switch_admob_to_noah_video") == "1")
		{
			Debug.Log("Switch To Noah Video");
			ShowInterNoahVideo();
		}
		else if (Server.GetBind("urgent_switch_admob_to_admob_video") == "1")
		{
			Debug.Log("Switch To AdMob Video");
			ShowInterAdMobVideo();
		}
	}

	/// <summary>
	/// Only the head of the queue is looked at, one request per frame, so callbacks run in the
	/// order they were queued.
	/// </summary>
	private void ProcessRequest()
	{
		if (requestQueue.Count == 0)
		{
			return;
		}

		RequestData data = requestQueue[0];
    
		// A failed request is disposed and dropped without calling its action.
		if (data.www.error != null)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("url:" + data.www.url);
			sb.AppendLine("param:");
			if (data.param != null)
			{
				foreach (KeyValuePair<string, string> pair in data.param)
				{
					sb.AppendLine(pair.Key + " = " + pair.Value);
				}
			}
			sb.AppendLine("err:" + data.www.error);
			data.www.Dispose();
			requestQueue.RemoveAt(0);
		}
		else if (data.www.isDone)
		{
      
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("url:" + data.www.url);
			sb.AppendLine("param:");
			if (data.param != null)
			{
				foreach (KeyValuePair<string, string> pair in data.param)
				{
					sb.AppendLine(pair.Key + " = " + pair.Value);
				}
			}
			sb.AppendLine("result:" + data.www.text);

			if (data.action != null)
			{
				data.action(data.www.text, data.param);
			}

			data.www.Dispose();
			requestQueue.RemoveAt(0);
		}
	}

	/// <summary>
	/// Adds only whole seconds: after 1.7 seconds gameTime gains 1 and deviceTime moves to now.
	/// </summary>
	void SyncTimer()
	{
		if (Time.realtimeSinceStartup - deviceTime >= 1f)
		{
			gameTime += (long)(Time.realtimeSinceStartup - deviceTime);
			deviceTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Both pausing and resuming queue a server time request, so gameTime is reset from the server
	/// after the app returns.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!ServerManager.instance.isServerInited)
		{
			return;
		}

		RequestData request = new RequestData();
		request.www = new WWW(URL_TIME);
		request.action = (string text, Dictionary<string, string> p) =>
		{
			long.TryParse(text, out baseTime);
			gameTime = baseTime;
			deviceTime = Time.realtimeSinceStartup;
		};
		requestQueue.Add(request);

		// Only resumes are counted; every pauseCntMAX-th resume shows the pause interstitial.
		if (!pauseStatus)
		{
			pauseCnt++;
			if (pauseCnt >= pauseCntMAX)
			{
				pauseCnt = 0;
				ShowInterstitial("pause_inter");
			}
		}
	}

	/// <summary>
	/// The checks below run in order, and each early exit except the interDeactiveTimer one calls
	/// DelayInterCallback itself; that one reaches the callback through HideInterstitial.
	/// </summary>
	public void ShowInterstitial(string interstitialType, Action callback = null, AdManager.InterTypes[] noUseTypes = null)
	{
		if (callback != null)
		{
			delayCallback = callback;
		}

		if (noAD)
		{
      Debug.Log("Failed ShowInterstitial because no ad function");
			// With ads turned off, the banner is paused for 9999 seconds and interstitials are
			// blocked for that long.
			DeactiveInterstitial(9999f);
			DelayInterCallback();
			return;
		}

		if (interDeactiveTimer > 0f)
		{
      Debug.Log("Failed ShowInterstitial because interDeactiveTimer");
			HideInterstitial();
			return;
		}

		if (Server.GetBind("admode_inter") != "1")
		{
      Debug.Log("Failed ShowInterstitial because admode_inter == 0");
			DelayInterCallback();
			return;
		}

		if (Server.GetBind("is_start_interstitial") == "0" && interstitialType == "start_inter")
		{
      Debug.Log("Failed ShowInterstitial because is_start_interstitial == 0");
			DelayInterCallback();
			return;
		}

		if (noADLockList.Count >= 1)
		{
      Debug.Log("Failed ShowInterstitial because ad lock count >= " + noADLockList.Count);
			DelayInterCallback();
			return;
		}

		this.interstitial_type = interstitialType;
		// The kind is the type with "_inter" removed, so "pause_inter" reads the rate binds for
		// "pause".
		string inter_type = this.interstitial_type.Replace("_inter", string.Empty);
		float[] rates = new float[interTypeNames.Length];
		float totalRate = 0f;
		// Rates are indexed by interTypeNames, whose order the InterTypes enum follows, so
		// noUseTypes compares enum values against name indices.
		for (int i = 0; i < rates.Length; i++)
		{
			bool show = true;
			if (noUseTypes != null)
			{
				foreach (InterTypes type in noUseTypes)
				{
					if (i == (int)type)
					{
						show = false;
						break;
					}
				}
			}

			if (!show)
			{
				continue;
			}

			float.TryParse(Server.GetBind(string.Format(INTER_RATE_KEY, User.languageFile, inter_type, interTypeNames[i])), out rates[i]);
			totalRate += rates[i];
		}

		// Example: rates admob 2 and adstir 1, all others 0, give a total of 3; a draw of 2.5
		// misses admob's [0,2) and lands in adstir's [2,3).
		float rnd = UnityEngine.Random.Range(0f, totalRate);

		// A total of zero makes the draw zero, which counts as having no ad to show.
		if (rnd <= 0f)
		{
			DelayInterCallback();
			return;
		}

		// Blocks further interstitials and pauses the banner for five seconds while the chosen one
		// is pending.
		DeactiveInterstitial(5f);

		float minRange = 0f;
		float maxRange = 0f;
		// Skips the same excluded types as the first pass, so the running ranges line up with the
		// total that was drawn against.
		for (int i = 0; i < rates.Length; i++)
		{
			bool show = true;
			if (noUseTypes != null)
			{
				foreach (InterTypes type in noUseTypes)
				{
					if (i == (int)type)
					{
						show = false;
						break;
					}
				}
			}

			if (!show)
			{
				continue;
			}

			maxRange += rates[i];
			if (minRange <= rnd && rnd < maxRange)
			{
				selectAdInter = i;
				selectAdInterType = inter_type;
				delayInter = delayInterTime;
				if (delayInter <= 0f)
				{
					delayInter = 0.1f;
				}
				IndicatorManager.instance.Show(gameObject);
				break;
			}

			minRange += rates[i];
		}
	}

	/// <summary>
	/// Draws a banner network the same way ShowInterstitial draws an interstitial, using the banner
	/// rate binds.
	/// </summary>
	public IEnumerator ShowBanner(BannerTypes[] noUseTypes = null)
	{
		if (noAD)
		{
      Debug.Log("Failed ShowBanner because no ad function");
			PauseShowingBanner();
			yield break;
		}

		if (!isShowBanner)
		{
      Debug.Log("Failed ShowBanner because show banner == false");
			yield return StartCoroutine(HideBanner());
			yield break;
		}

		if (noADLockList.Count >= 1)
		{
      Debug.Log("Failed ShowBanner because ad lock count >= " + noADLockList.Count);
			yield return StartCoroutine(HideBanner());
			yield break;
		}

		// Another ShowBanner is still busy, so this call ends without changing anything.
		if (this.isBannerChangeTransaction)
		{
			yield break;
		}

		this.isBannerChangeTransaction = true;
		bool ableShowNoah = true;
		// Noah is left out of the draw when it is disconnected or was closed, but only while its
		// manager exists.
		if (AD_NoahManager.instance != null)
		{
			if (!AD_NoahManager.isConnected || AD_NoahManager.instance.isHideForClose)
			{
				ableShowNoah = false;
			}
		}

		float[] rates = new float[bannerTypeNames.Length];
		float totalRate = 0f;
		for (int i = 0; i < rates.Length; i++)
		{
			if (!ableShowNoah && i == (int)BannerTypes.NOAH)
			{
				continue;
			}

			bool show = true;
			if (noUseTypes != null)
			{
				foreach (BannerTypes type in noUseTypes)
				{
					if (i == (int)type)
					{
						show = false;
						break;
					}
				}
			}

			if (!show)
			{
				continue;
			}

			float.TryParse(Server.GetBind(string.Format(BANNER_RATE_KEY, User.languageFile, bannerTypeNames[i])), out rates[i]);
			totalRate += rates[i];
		}

		float rnd = UnityEngine.Random.Range(0f, totalRate);

		// Clears the transaction flag before leaving, so later banner changes are not blocked.
		if (rnd <= 0f)
		{
			isBannerChangeTransaction = false;
			yield break;
		}

		float minRange = 0f;
		float maxRange = 0f;
		for (int i = 0; i < rates.Length; i++)
		{
			if (!ableShowNoah && i == (int)BannerTypes.NOAH)
			{
				continue;
			}

			bool show = true;
			if (noUseTypes != null)
			{
				foreach (BannerTypes type in noUseTypes)
				{
					if (i == (int)type)
					{
						show = false;
						break;
					}
				}
			}

			if (!show)
			{
				continue;
			}

			maxRange += rates[i];
			if (minRange <= rnd && rnd < maxRange)
			{
				nowShowBannerID = i;
				// If the same network is drawn again, the banner already on screen stays as it is.
				if (nowShowBannerID != oldShowBannerID)
				{
					yield return StartCoroutine(HideBanner());
					// HideBanner resets the ID to -1, so the new ID is recorded only after hiding
					// has finished.
					oldShowBannerID = nowShowBannerID;
					yield return StartCoroutine(ShowBannerByType(i));
				}
				break;
			}

			minRange += rates[i];
		}

		isBannerChangeTransaction = false;
	}

	/// <summary>
	/// Waits for the AdMob and Noah banners to report they are hidden, then half a second more,
	/// before marking no banner as shown.
	/// </summary>
	public IEnumerator HideBanner()
	{
		if (oldShowBannerID == -1)
		{
			yield break;
		}

		if (oldShowBannerID == (int)BannerTypes.ADMOB)
		{
			if (AD_AdMob.ins != null)
			{
				AD_AdMob.ins.HideBanner();
				while (AD_AdMob.ins.isBannerShow)
				{
					yield return null;
				}
			}
		}
		else if (oldShowBannerID == (int)BannerTypes.NOAH)
		{
			if (AD_NoahManager.instance != null)
			{
				AD_NoahManager.instance.HideBanner();
				while (AD_NoahManager.instance.isShowingBanner)
				{
					yield return null;
				}
			}
		}
		else if (oldShowBannerID == (int)BannerTypes.ADSTIR)
		{
			if (AdstirPlugin.instance != null)
			{
				AdstirPlugin.instance.HideAd();
			}
		}
		else if (oldShowBannerID == (int)BannerTypes.ADSTIR_GOOGLEADX)
		{
			AD_AdMob.ins.HideBannerADX();
		}
		else if (oldShowBannerID == (int)BannerTypes.FACEBOOK)
		{
			FacebookManager.instance.CloseBanner();
		}
		else if (oldShowBannerID == (int)BannerTypes.FACEBOOK_NATIVE)
		{
			FacebookManager.instance.CloseNativeAdBanner();
		}

		yield return new WaitForSeconds(0.5f);

		oldShowBannerID = -1;
	}

	/// <summary>
	/// Fires the pending callback first, then asks each network that has an instance to close its
	/// interstitial.
	/// </summary>
	public void HideInterstitial()
	{
		DelayInterCallback();
		if (AD_AdMob.ins != null)
		{
			AD_AdMob.ins.HideInterstitial();
		}
		if (AD_AdMob.ins != null)
		{
			AD_AdMob.ins.HideInterstitialADX();
		}
		if (AdstirPlugin.instance != null)
		{
			AdstirPlugin.instance.HideAd();
		}
		if (FacebookManager.instance != null)
		{
			FacebookManager.instance.CloseInterstitial();
		}
	}

	/// <summary>
	/// While the Facebook native banner object is active, no other banner is shown.
	/// </summary>
	private IEnumerator ShowBannerByType(int type)
	{
		if (FacebookManager.instance.objBannerNativeAd.activeSelf)
		{
			yield break;
		}

		switch (type)
		{
			case (int)BannerTypes.ADMOB:
				yield return StartCoroutine(AD_AdMob.ins.ShowBanner());
				break;
			case (int)BannerTypes.NOAH:
				AD_NoahManager.instance.ShowBanner();
				break;
			case (int)BannerTypes.ADSTIR:
				AdstirPlugin.instance.Show("adstir_banner");
				break;
			case (int)BannerTypes.ADSTIR_GOOGLEADX:
				AD_AdMob.ins.ShowBannerADX(Server.GetBind("adstir_banner_googleadx"));
				break;
			case (int)BannerTypes.FACEBOOK:
				FacebookManager.instance.RequestBanner();
				break;
			case (int)BannerTypes.FACEBOOK_NATIVE:
				FacebookManager.instance.RequestNativeAdBanner();
				break;
		}
	}

	/// <summary>
	/// Unknown names are ignored.
	/// </summary>
	public void ShowRewardVideoByType(string type)
	{
		switch (type)
		{
			case "adstir":
				ShowInterAdStirVideo();
				break;
			case "noah":
				ShowInterNoahVideo();
				break;
			case "admob":
				ShowInterAdMobVideo();
				break;
			case "facebook":
				ShowInterFacebookRewardedVideo();
				break;
		}
	}

	// type は interTypeNames のインデックス
	private void ShowInterByType(int type, string inter_type)
	{
		switch (type)
		{
			case (int)InterTypes.ADMOB:
				// The AdMob interstitial passes through the limit check keyed by the interstitial
				// kind, so ShowInterAdMob receives the result.
				ConfirmLimitAction(inter_type, ShowInterAdMob);
				break;
			case (int)InterTypes.ADSTIR:
				ShowInterAdStir();
				break;
			case (int)InterTypes.ADSTIR_VIDEO:
				ShowInterAdStirVideo();
				break;
			case (int)InterTypes.ADSTIR_GOOGLEADX:
				ShowInterAdStirADX();
				break;
			case (int)InterTypes.NOAH_VIDEO:
				ShowInterNoahVideo();
				break;
			case (int)InterTypes.ADMOB_VIDEO:
				ShowInterAdMobVideo();
				break;
			case (int)InterTypes.FACEBOOK:
				ShowInterFacebookInter();
				break;
			case (int)InterTypes.FACEBOOK_VIDEO:
				ShowInterFacebookRewardedVideo();
				break;
			default: // amoad, amoad_webview, chartboost, chartboost_video: nothing to show
				DelayInterCallback();
				break;
		}
	}

	/// <summary>
	/// The campaign event is sent only while is_careward_cpa is "1" and the key equals the
	/// careward_key bind.
	/// </summary>
	public void CheckCampaignPoint(string key)
	{
		if (Server.GetBind("is_careward_cpa") == "1")
		{
			Debug.Log("CAR:" + careward_key + "=" + key);
			if (careward_key == key)
			{
				AD_IGAWorks.instance.FirstTimeExperience("NotifyPid");
			}
		}
	}

	/// <summary>
	/// Per action key, allows up to limit_cnt calls per window; PlayerPrefs keep the call count and
	/// a deadline in gameTime seconds, and the count resets once the deadline passes.
	/// </summary>
	public void ConfirmLimitAction(string actionKey, Action<bool> callback, bool verifyOnly = false)
	{
		string limit_cnt_key = actionKey + "_limit_cnt";
		string limit_interval_key = actionKey + "_limit_interval";
		string limit_recovery_interval_key = actionKey + "_limit_recovery_interval";
		string limit_recovery_flag_key = actionKey + "_limit_recovery_flag";
		string limit_interval_flag_key = actionKey + "_limit_interval_flag";
		string pref_callcnt_key = "callcnt_" + actionKey;
		string pref_oldtime_key = "oldtime_" + actionKey;

		// 全てのキーに値がなくなったらOFFとして判定
		if (Server.GetBind(limit_cnt_key) == string.Empty || Server.GetBind(limit_interval_key) == string.Empty || Server.GetBind(limit_recovery_interval_key) == string.Empty)
		{
			callback(true);
			return;
		}

		if (!PlayerPrefs.HasKey(limit_recovery_flag_key))
		{
			PlayerPrefs.SetInt(limit_recovery_flag_key, 0);
		}

		if (!PlayerPrefs.HasKey(limit_interval_flag_key))
		{
			PlayerPrefs.SetInt(limit_interval_flag_key, 0);
		}

		int called_cnt = 0;
		if (PlayerPrefs.HasKey(pref_callcnt_key))
		{
			called_cnt = PlayerPrefs.GetInt(pref_callcnt_key);
		}

		long old_time = 0;
		if (PlayerPrefs.HasKey(pref_oldtime_key))
		{
			long.TryParse(PlayerPrefs.GetString(pref_oldtime_key), out old_time);
		}

		int limit_cnt = 0;
		int.TryParse(Server.GetBind(limit_cnt_key), out limit_cnt);

		long now_date = 0;
		long old_date = 0;

		// Both times become yyyyMMddHHmmss numbers, so comparing them as numbers follows date
		// order.
		long.TryParse(UNIX_EPOCH.AddSeconds(gameTime).ToString("yyyyMMddHHmmss"), out now_date);
		long.TryParse(UNIX_EPOCH.AddSeconds(old_time).ToString("yyyyMMddHHmmss"), out old_date);
		if (now_date == 0 || old_date == 0)
		{
			// On this path the callback is never called.
			Debug.LogError("データの取得に失敗");
			return;
		}

		// With no stored deadline old_time is 0, so the first call always resets the count.
		if (now_date >= old_date)
		{
			called_cnt = 0;
			PlayerPrefs.SetInt(limit_recovery_flag_key, 0);
			PlayerPrefs.SetInt(limit_interval_flag_key, 0);
		}

		long interval = 0;
		string date = string.Empty;

		// Example: limit 3 and interval 3600; the first call at T sets the deadline to T+3600, and
		// calls 2 and 3 pass. The fourth call fails and sets a recovery deadline, and once that
		// passes the count starts again from 0.
		if (called_cnt < limit_cnt)
		{
			// With verifyOnly the call is allowed but not counted.
			if (!verifyOnly)
			{
				called_cnt++;
			}
			PlayerPrefs.SetInt(limit_recovery_flag_key, 0);
			callback(true);
			// The deadline is set only on the first allowed call of a window, so later calls do
			// not push it back.
			if (PlayerPrefs.GetInt(limit_interval_flag_key) == 0)
			{
				long.TryParse(Server.GetBind(limit_interval_key), out interval);
				date = (gameTime + interval).ToString();
				PlayerPrefs.SetString(pref_oldtime_key, date);
				PlayerPrefs.SetInt(limit_interval_flag_key, 1);
			}
		}
		else
		{
			PlayerPrefs.SetInt(limit_interval_flag_key, 0);
			callback(false);
			// The recovery deadline replaces the interval deadline once and is not extended by
			// further refused calls.
			if (PlayerPrefs.GetInt(limit_recovery_flag_key) == 0)
			{
				long.TryParse(Server.GetBind(limit_recovery_interval_key), out interval);
				date = (gameTime + interval).ToString();
				PlayerPrefs.SetString(pref_oldtime_key, date);
				PlayerPrefs.SetInt(limit_recovery_flag_key, 1);
			}
		}

		PlayerPrefs.SetInt(pref_callcnt_key, called_cnt);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Uses the first range containing n, with bounds inclusive. Example: ranges "1-10|11-50" and
	/// counts "3|5": the third call with n from 1 to 10 shows autoprod_inter and restarts that
	/// counter.
	/// </summary>
	public void ShowAutoProdInter(int n)
	{
		for (int i = 0; i < autoProdCnt.Length; i++)
		{
			if (autoProdRange[i * 2] <= n && n <= autoProdRange[i * 2 + 1])
			{
				autoProdCnt[i]++;
				if (autoProdCnt[i] >= autoProdCntMAX[i])
				{
					autoProdCnt[i] = 0;
					ShowInterstitial("autoprod_inter");
				}
				return; // 重複なし
			}
		}
	}

	/// <summary>
	/// Returns before loading the thresholds while interstitials are blocked or turned off, so
	/// loading waits for a call that passes this check.
	/// </summary>
	public void ShowTotalProdInter(double x)
	{
		if (interDeactiveTimer > 0f || Server.GetBind("admode_inter") != "1")
		{
			return;
		}

		if (!this.initedTotalProdInter)
		{
			this.initedTotalProdInter = true;
			_InitTotalProdInter(x);
		}

		// Stays null until the queued CSV request has been processed, so calls before that do
		// nothing.
		if (this.totalProdTarget == null)
		{
			return;
		}

		// At most one level is crossed per call, even when x is past several thresholds.
		if (this.totalProdLv < this.totalProdMax && x >= this.totalProdTarget[this.totalProdLv])
		{
			this.totalProdOld = this.totalProdTarget[this.totalProdLv];
			this.totalProdLv++;
			ShowInterstitial("total_prod_inter", OnShowTotalProdInter);
		}
	}

	/// <summary>
	/// Queues a load of the threshold CSV and passes x as a parameter, so the callback can skip
	/// levels already reached when the load began.
	/// </summary>
	private void _InitTotalProdInter(double x)
	{
		string path = string.Format(PATH_MASTER_TOTAL_PROD_INTER, Server.APP_ROOT, User.languageDir, "CSVAndroid");

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("x", string.Empty + x);

		RequestData data = new RequestData();
		data.www = new WWW(path);
		data.action = (string text, Dictionary<string, string> p) =>
		{
			string[] prodLevels = text.Split(","[0]);
			this.totalProdTarget = new double[prodLevels.Length];
			int j = 0;
			double myProd = 0;
			double.TryParse(p["x"], out myProd);
			// Entries that do not parse are skipped and the rest are packed from index 0. Example:
			// "100,500,x,2000" with x 600 gives targets 100, 500 and 2000, a level of 2 and a
			// maximum of 3.
			for (int i = 0; i < prodLevels.Length; i++)
			{
				if (!double.TryParse(prodLevels[i], out this.totalProdTarget[j]))
				{
					continue;
				}

				if (myProd >= this.totalProdTarget[j])
				{
					this.totalProdLv = j + 1;
				}
				j++;
			}
			this.totalProdMax = j;
		};
		data.param = param;
		this.requestQueue.Add(data);
	}

	/// <summary>
	/// Returns the last threshold crossed, rounded down, or 0 if none has been crossed.
	/// </summary>
	public double GetTotalProdAfterShowInter()
	{
		return System.Math.Floor(this.totalProdOld);
	}

	/// <summary>
	/// Shows tap_inter on every tap_interstitial_cnt-th tap.
	/// </summary>
	public void ShowInterTap()
	{
		this.tapCnt++;
		Debug.Log("TAP:" + this.tapCnt + ">=" + tap_interstitial_cnt);
		if (this.tapCnt >= tap_interstitial_cnt)
		{
			this.tapCnt = 0;
			ShowInterstitial("tap_inter");
		}
	}

	#region AdStir
	public void ShowInterAdStir()
	{
		// The ad spot name comes from the current kind, so "pause_inter" shows
		// "adstir_pause_interstitial".
		string type = this.interstitial_type.Replace("_inter", string.Empty);
		AdstirInterstitialPlugin.instance.Show("adstir_" + type + "_interstitial");

		if (AppAnalyticsManager.instance != null)
		{
			AppAnalyticsManager.instance.Count("adstir_inter", "ad");
		}
	}
	#endregion

	#region AdMob
	/// <summary>
	/// Receives the ConfirmLimitAction result: true shows the AdMob interstitial, false raises the
	/// limit alert, and after enough alerts AltAdMob is used instead.
	/// </summary>
	public void ShowInterAdMob(bool limiting)
	{
		if (!limiting)
		{
			if (!PlayerPrefs.HasKey("admob_limit_alert"))
			{
				PlayerPrefs.SetInt("admob_limit_alert", 0);
			}

			int limit_cnt = 0;
			int.TryParse(Server.GetBind("admob_limit_alert_limit_cnt"), out limit_cnt);
			// The stored alert count grows by one per refusal until it reaches the bind's limit,
			// after which AltAdMob replaces the alert.
			if (PlayerPrefs.GetInt("admob_limit_alert") >= limit_cnt)
			{
				AltAdMob();
			}
			else
			{
				PlayerPrefs.SetInt("admob_limit_alert", PlayerPrefs.GetInt("admob_limit_alert") + 1);
				PlayerPrefs.Save();
				LimitAlert();
			}

			if (Server.GetBind("cheat_alert_enable_hide_admob") == "1")
			{
				CheatAlert();
			}
		}
		else
		{
			StartCoroutine(AD_AdMob.ins.ShowInterstitial());
			if (AppAnalyticsManager.instance != null && AD_AdMob.ins.interstitialID.ContainsKey(interstitial_type))
			{
				// The analytics ID is the first "/" separated part of the interstitial ID, or the
				// second part when the first is empty.
				string[] arrayUid = AD_AdMob.ins.interstitialID[interstitial_type].Split("/"[0]);
				string uid = string.Empty;
				if (arrayUid[0] != string.Empty)
				{
					uid = arrayUid[0];
				}
				else
				{
					uid = arrayUid[1];
				}
				AppAnalyticsManager.instance.Count("admob_inter_" + uid, "ad");
			}
		}
	}

	/// <summary>
	/// Opens the limit alert window for 2592000 seconds (30 days) of gameTime; a non-zero auto-exit
	/// bind is taken as an offset from now.
	/// </summary>
	public void LimitAlert()
	{
		limitAlertShowInterval = this.gameTime + 2592000;
		long.TryParse(Server.GetBind("admob_limit_alert_auto_exit"), out limitAlertAutoExit);
		if (Server.GetBind("admob_limit_alert_auto_exit") == "0" || Server.GetBind("admob_limit_alert_auto_exit") == string.Empty) { }
		else
		{
			limitAlertAutoExit += this.gameTime;
		}
	}

	/// <summary>
	/// Non-zero binds are offsets added to the current gameTime; "0" or an empty bind leaves the
	/// value at 0, which turns that part off.
	/// </summary>
	public void CheatAlert()
	{
		long.TryParse(Server.GetBind("cheat_alert_show_interval"), out cheatAlertShowInterval);
		if (Server.GetBind("cheat_alert_show_interval") == "0" || Server.GetBind("cheat_alert_show_interval") == string.Empty) { }
		else
		{
			cheatAlertShowInterval += this.gameTime;
		}

		long.TryParse(Server.GetBind("cheat_alert_auto_exit"), out cheatAlertAutoExit);
		if (Server.GetBind("cheat_alert_auto_exit") == "0" || Server.GetBind("cheat_alert_auto_exit") == string.Empty) { }
		else
		{
			cheatAlertAutoExit += this.gameTime;
		}
	}
	#endregion

	#region AdStirADX
	public void ShowInterAdStirADX()
	{
		AD_AdMob.ins.ShowInterstitialADX(Server.GetBind("adstir_inter_googleadx"));
		if (AppAnalyticsManager.instance != null)
		{
			AppAnalyticsManager.instance.Count("adstir_googleadx", "ad");
		}
	}
	#endregion

	#region Noah
	public void ShowInterNoahVideo()
	{
		// Every reward video path goes through the shared "rewardvideo" limit, so all networks
		// count against the same limit.
		ConfirmLimitAction("rewardvideo", delegate(bool res)
		{
			if (res)
			{
				AD_NoahManager.instance.ShowRewardVideo();
				if (AppAnalyticsManager.instance != null)
				{
					AppAnalyticsManager.instance.Count("noah_video", "ad");
				}
			}
		});
	}
	#endregion

	#region AdMob
	public void ShowInterAdMobVideo()
	{
		ConfirmLimitAction("rewardvideo", delegate(bool res)
		{
			if (res)
			{
				StartCoroutine(AD_AdMob.ins.ShowRewardVideo());
				if (AppAnalyticsManager.instance != null)
				{
					AppAnalyticsManager.instance.Count("admob_video", "ad");
				}
			}
		});
	}

	public void ShowInterAdStirVideo()
	{
		ConfirmLimitAction("rewardvideo", delegate(bool res)
		{
			if (res)
			{
				int spot = 0;
				string type = this.interstitial_type.Replace("_inter", string.Empty);
				// The spot ID comes from the bind for the current kind and is 0 if it is missing
				// or not numeric.
				int.TryParse(Server.GetBind("adstir_" + type + "_reward_video"), out spot);
				AdstirVideoReward.instance.Load(spot);
				if (AppAnalyticsManager.instance != null)
				{
					AppAnalyticsManager.instance.Count("adstir_video", "ad");
				}
			}
		});
	}
	#endregion

	#region Facebook
	public void ShowInterFacebookInter()
	{
		FacebookManager.instance.RequestInterstitial();
		if (AppAnalyticsManager.instance != null)
		{
			AppAnalyticsManager.instance.Count("facebook_inter", "ad");
		}
	}

	public void ShowInterFacebookRewardedVideo()
	{
		ConfirmLimitAction("rewardvideo", delegate(bool res)
		{
			if (res)
			{
				FacebookManager.instance.RequestRewardedVideoAd();
				if (AppAnalyticsManager.instance != null)
				{
					AppAnalyticsManager.instance.Count("facebook_video", "ad");
				}
			}
		});
	}
	#endregion
}
