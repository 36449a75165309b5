/*
 * Gathers gameplay counters and totals and posts them, with device and tracking identifiers, to an
 * analytics endpoint; it can also forward log text to a debug-log endpoint. One persistent
 * instance keeps retrying Init from Update until IDManager, the server bind data and a tracking ID
 * are all available, and then sends a boot report. Requests wait in a static list, and Update
 * checks only the first one each frame, so they finish one at a time in order. Reports go out at
 * init, on resume, and after 60 idle seconds, and each report clears the counters it sent.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.Text;
using System;

public class AppAnalyticsManager : MonoBehaviour
{
	private static readonly string URL_ANALYTICS = "https://analytics.example/game_app/gameinfo_analytics.php";
	private static readonly string URL_DEBUG_LOG = "https://analytics.example/game_app/debug_log.php";

	private static int game = 0;
	private static int platform = 0;
	private static string uid = string.Empty;
	/// <summary>
	/// Set from the server bind in Init: 0 makes Log do nothing, 1 writes to the Unity console, and
	/// 2 or more also queues the text for upload.
	/// </summary>
	private static int logLevel = 0;

	public enum REQUEST_TYPE
	{
		ANALYTICS = 0,
		DEBUG_LOG = 1
	}

	public struct RequestData
	{
    	public WWW www;
    	public Action<string> action;
		public REQUEST_TYPE requestType;
	}

	/// <summary>
	/// Static so the static Log can enqueue requests too; Update drains it from the front.
	/// </summary>
	private static List<RequestData> requestQueue = new List<RequestData>();

	public static AppAnalyticsManager instance = null;

	private Dictionary<string, int> counter = new Dictionary<string, int>();
	private string tid = string.Empty;
	private string language = string.Empty;

	private int total_ad = 0;
	private int total_iab = 0;
	private int total_chip = 0;
	public string game_progress = string.Empty;
	private bool inited = false;

   	public double total_prod = 0;
	public int result_cnt = 0;

	private float autoAnalyzeTimer = 0;

	void Start()
	{
		// A later copy, such as one from reloading a scene, destroys itself so that only the first
		// instance survives.
		if (instance != null) {
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		instance = this;
    	DontDestroyOnLoad(this.gameObject);
		gameObject.name = this.GetType().ToString();
	}

	/// <summary>
	/// "iab" and "chip" add addValue to their totals, but "ad" always adds one and ignores
	/// addValue; a non-empty key also counts one call, e.g. Count("stage1", "ad") twice gives
	/// total_ad 2 and counter["stage1"] 2.
	/// </summary>
	public void Count(string key, string type, int addValue = 0)
	{
		if (type == "iab") {
			total_iab += addValue;
		}
		if (type == "chip") {
			total_chip += addValue;
		}
		if (type == "ad") {
			total_ad++;
		}
		if (key == string.Empty) {
			return;
		}
		if (counter.ContainsKey(key)) {
			counter[key]++;
		} else {
			counter.Add(key, 1);
		}
	}

	public static void Log(string text) {
		if (logLevel == 0) {
			return;
    	}
		if (logLevel >= 1) {
			Debug.Log(text);
		}
		if (logLevel >= 2) {
			var form = new WWWForm();
			form.AddField("game", "" + game);
			form.AddField("platform", "" + platform);
			form.AddField("uid", "" + uid);
			form.AddField("logtext", "" + text);
			RequestData data = new RequestData();
			data.www = new WWW(URL_DEBUG_LOG, form);
			data.action = null;
			data.requestType = REQUEST_TYPE.DEBUG_LOG;
			requestQueue.Add(data);
		}
	}

	// アプリ解析
	public void Analyze(bool boot = false)
	{
		if (!inited) {
			return;
		}

		var form = new WWWForm();
		form.AddField("game", "" + game);
		form.AddField("platform", "" + platform);
		form.AddField("uid", "" + uid);
		form.AddField("tid", "" + tid);
		form.AddField("total_ad_cnt", "" + total_ad);
		form.AddField("total_iab", "" + total_iab);
		form.AddField("total_chip", "" + total_chip);
		form.AddField("game_progress", "" + game_progress);
		form.AddField("language", "" + language);
		form.AddField("data_total_prod", "" + total_prod);
		form.AddField("data_result_count", "" + result_cnt);
		if (boot) {
			form.AddField("boot", "1");
		}
		// The counter map becomes JSON, then Base64 of its UTF-8 bytes, so it fits in one form
		// field.
		var json = Json.Serialize(counter);
		form.AddField("data", "" + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));

		RequestData data = new RequestData();
		data.www = new WWW(URL_ANALYTICS, form);
		data.action = null;
		data.requestType = REQUEST_TYPE.ANALYTICS;
		requestQueue.Add(data);

		// Resetting makes each report carry only what changed since the last one; total_prod and
		// game_progress are kept and sent again each time.
		total_ad = 0;
		total_iab = 0;
		total_chip = 0;
		result_cnt = 0;
		counter = new Dictionary<string, int>();
	}

	void Init()
	{
		if (IDManager.instance == null) {
			return;
		} else if (VelriNex.Server.bind == null) {
			return;
		} else if (IDManager.instance.trackingID == string.Empty) {
			return;
		}
		platform = IDManager.platform;
		game = IDManager.gamecode;
		uid = SystemInfo.deviceUniqueIdentifier;
		tid = IDManager.instance.trackingID;
		language = VelriNex.User.language;
		// If the bind value doesn't parse, TryParse leaves logLevel at 0, which turns logging off.
		int.TryParse(VelriNex.Server.GetBind("log_level", 0), out logLevel);
		inited = true;
		// Must follow setting inited, since Analyze returns early until then.
		Analyze(true);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!inited) {
			return;
		}
		// Reports only when the app resumes, not when it pauses.
		if (!pauseStatus) {
			Analyze();
		}
	}

	void Update()
	{
		if (!inited) {
			Init();
			return;
		}
		if (requestQueue.Count == 0) {
			// The timer only advances while no request is pending, so a report follows 60 seconds
			// of an empty queue.
			autoAnalyzeTimer += Time.deltaTime;
			if (autoAnalyzeTimer > 60f) {
				autoAnalyzeTimer = 0f;
				Analyze();
			}
			return;
		}
		var data = requestQueue[0];
		// A failed request is logged and dropped, and its action is never called.
		if (data.www.error != null) {
			Debug.LogError(data.www.error);
			data.www.Dispose();
			requestQueue.RemoveAt(0);
			return;
		}

		if (data.www.isDone) {
			// Any finished response whose text contains "black" opens a dialog whose button quits
			// the app; the request's action still runs.
			if ((data.www.text != null) && (data.www.text.IndexOf("black") >= 0)) {
				string title = string.Empty;
				string message = string.Empty;
				if (VelriNex.User.language == "Japanese") {
					title = "接続エラー";
					message = "\t\n\t\t\t\tこのアプリはネットワークに接続する必要があります。\t\n\t\t\t\tネットワークが不安定なため、アプリを終了します。\t\n\t\t\t\t";
				}
				else {
					title = "Interrupte connection.";
					message = "\t\n\t\t\t\tThis app you need to connect to the network.\t\n\t\t\t\tBecause the network is unstable, this app end.\t\n\t\t\t\t";
				}
				DialogManager.instance.ShowSubmitDialog(title, message, delegate(bool b) {
					Application.Quit();
				});
			}

			if (data.action != null) {
				data.action(data.www.text);
			}
			data.www.Dispose();
			requestQueue.RemoveAt(0);
			return;
		}
	}
}
