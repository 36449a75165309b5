/*
 * Runs an in-app purchase popup that talks to a web API through a queue of WWW requests, each
 * paired with a handler that receives the response text. Update looks only at the head of the
 * queue each frame and calls its handler once the request fails or finishes, so requests complete
 * strictly in order. Start waits for the billing manager, then chains the config, item list and
 * purchase history requests: DidConfig calls GetPurchaseInfo, DidPurchaseInfo calls GetUserInfo,
 * and DidUserInfo hides the loading indicator. Menu rows are named by row number, and that number
 * keys itemInfo for the buy, detail and select handlers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.iOS;
using System.Text;
using VelriNex;

public class IABPopup : MonoBehaviour {
	public Image uiImage_Coin;
	public Text uiText_Coin;
	public Text uiText_IAB_DISP;
	public GameObject Contents_Menu;
	public GameObject Menu_Item;
	public GameObject Contents_History;
	public GameObject History_Item;
	public GameObject Contents_Disp;
	public Text uiText_Disp;
	public GameObject Bt_Menu;
	public GameObject Bt_History;
	public GameObject Bt_Restore;
	public GameObject Bt_Disp_1;
	public GameObject Bt_Disp_2;
	public GameObject Bt_UsageStatus;
	public GameObject Item_Detail_Popup;
	public WebViewUtil WV_Contents_Disp;
	public GameObject SelectPopup;
	public GameObject Bt_SelectPopup;
	public GameObject Bt_Next;
	private bool oldIkinariIABMode = false;
	private readonly string URL_ITEM_PAYMENT_INFO = "https://iab-api.example/game_app/library/iab_api/item_payment_info.php";
	private readonly string URL_USER_PAYMENT_INFO = "https://iab-api.example/game_app/library/iab_api/user_payment_info.php";
	private readonly string URL_BUY = "https://iab-api.example/game_app/library/iab_api/buy.php";
	private readonly string URL_VERIFY_RECEIPT = "https://iab-api.example/game_app/library/iab_api/verify_receipt.php";
	private readonly string URL_CONFIG = "https://iab-api.example/game_app/library/iab_api/default_config.php";
	private readonly string URL_DISP_1 = "https://iab-api.example/game_app/library/iab_api/disp_1.php";
	private readonly string URL_DISP_2 = "https://iab-api.example/game_app/library/iab_api/disp_2.php";
	private readonly string URL_DISP_3 = "https://iab-api.example/game_app/library/iab_api/disp_3.php";
	private readonly string URL_DISP_MENU = "https://iab-api.example/game_app/library/iab_api/disp_menu.php";
	/// <summary>
	/// Filled by DidConfig from the config response; most UI text and button visibility below is
	/// read from it by key.
	/// </summary>
	private Dictionary<string, string> config = new Dictionary<string, string> ();
	/// <summary>
	/// First in, first out: only index 0 is polled, so a request that finishes early still waits
	/// for those ahead of it.
	/// </summary>
	private List<RequestData> requestQueue = new List<RequestData> ();
	/// <summary>
	/// Keyed by the row number used in each menu row's name, starting at 1, not by the store item
	/// ID.
	/// </summary>
	private Dictionary<int, ItemInfo> itemInfo = new Dictionary<int, ItemInfo> ();

	/// <summary>
	/// Pairs a pending request with the handler that gets its text; the handler is given an empty
	/// string when the request fails.
	/// </summary>
	public struct RequestData {
		public WWW www;
		public System.Action<string> action;
	}
	
	/// <summary>
	/// id is passed to the billing manager when buying; title and disp fill the detail and select
	/// popups.
	/// </summary>
	public struct ItemInfo {
		public string id;
		public string title;
		public string disp;
	}

	private void GetUserInfo () {
		WWWForm form = new WWWForm ();
		form.AddField ("public_key", "");

		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("game", "" + IDManager.gamecode);
		data.Add ("store", "" + IDManager.platform);
		// Unlike the item list request, this payload also carries the device identifier.
		data.Add ("uid", SystemInfo.deviceUniqueIdentifier);
		form.AddField ("data", EncryptUtility.EncodePayload (data));

		RequestData requestData = new RequestData ();
		requestData.www = new WWW (URL_USER_PAYMENT_INFO, form);
		requestData.action = DidUserInfo;
		requestQueue.Add (requestData);
	}

	private void DidUserInfo (string text) {
		// If the decoded result is not a list, the old history rows stay and only the indicator is
		// hidden.
		List<object> jsonData = EncryptUtility.DecodePayload (text) as List<object>;
		if (jsonData == null) {
			IndicatorManager.instance.Hide (this.gameObject);
			return;
		}
		int i = 1;
		// Every child except the hidden template History_Item is destroyed before new rows are
		// cloned from it.
		foreach (Transform child in Contents_History.FindDeep("Contents_History").transform) {
			if (child.gameObject == History_Item) {
				continue;
			}
			GameObject.Destroy (child.gameObject);
		}
		foreach (Dictionary<string, object> data in jsonData) {
			GameObject go = GameObject.Instantiate (History_Item);
			go.SetActive (true);
			go.transform.SetParent (Contents_History.FindDeep("Contents_History").transform);
			// Each new row goes to the top, so the last entry in the response is shown first.
			go.transform.SetAsFirstSibling ();
			go.name = "Bt_Item_" + i;
			go.transform.localScale = new Vector3 (1f, 1f, 1f);
			Text text_Title = go.FindDeep("Text_Title").GetComponent<Text> ();
			string itemID = data ["data_item_id"].ToString ();
			// Title and price come from the billing manager's own item table, keyed by the string
			// item ID, not from this class's itemInfo; unknown IDs give blank text.
			if (InAppBillingManager.instance.itemInfo.ContainsKey (itemID)) {
				text_Title.text = InAppBillingManager.instance.itemInfo [itemID].title;
			} else {
				text_Title.text = "";
			}
			Text text_Cost = go.FindDeep("Text_Cost").GetComponent<Text> ();
			if (InAppBillingManager.instance.itemInfo.ContainsKey (itemID)) {
				if (InAppBillingManager.instance.itemInfo [itemID].paymentType == "1") {
					text_Cost.text = string.Format (config ["ui_text_cost_type1"], InAppBillingManager.instance.itemInfo [itemID].price);
				} else {
					text_Cost.text = string.Format (config ["ui_text_cost_type2"], InAppBillingManager.instance.itemInfo [itemID].price);
				}
			} else {
				text_Cost.text = "";
			}
			Text text_Status = go.FindDeep("Text_Status").GetComponent<Text> ();
			// history_level picks the status text: 0 shows none, 1 maps payment status codes to
			// fixed labels, and 2 shows the raw code.
			if (config ["history_level"] == "0") {
				text_Status.text = "";
			} else if (config ["history_level"] == "1") {
				switch (data ["data_payment_status"].ToString ()) {
				case "0" :
					text_Status.text = "処理中";
					break;
				case "20000" :
					Debug.Log (itemID);
					// For code 20000 the label depends on the payment type; for an unknown item or
					// any other type, the text is left as the row template had it.
					if (InAppBillingManager.instance.itemInfo.ContainsKey (itemID)) {
						if (InAppBillingManager.instance.itemInfo [itemID].paymentType == "1") {
							text_Status.text = "成功";
						}
						if (InAppBillingManager.instance.itemInfo [itemID].paymentType == "2") {
							text_Status.text = "継続中";
						}
					}
					break;
				case "40021" :
				case "40010_iOS21006" :
					text_Status.text = "期限切れ";
					break;
				default :
					text_Status.text = "失敗";
					break;
				}
			} else if (config ["history_level"] == "2") {
				text_Status.text = data ["data_payment_status"].ToString ();
			}
			// A real expiry is appended under the status, with date and time on separate lines;
			// the all-zero value means there is no expiry.
			if (data ["data_expire_date"] != null && data ["data_expire_date"].ToString () != "0000-00-00 00:00:00") {
				text_Status.text += "\n" + data ["data_expire_date"].ToString ().Replace (" ", "\n");
			}
			i++;
		}
		IndicatorManager.instance.Hide (this.gameObject);
	}
	
	private void DidDisp (string text) {
		uiText_Disp.text = text;
	}

	private void GetConfig () {
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("la", User.languageDir);
		data.Add ("code", "" + IDManager.gamecode);
		data.Add ("platform", IDManager.platformName);
		
		RequestData requestData = new RequestData ();
		requestData.www = new WWW (URL_CONFIG + "?data=" + EncryptUtility.EncodePayload (data));
		requestData.action = DidConfig;
		requestQueue.Add (requestData);
	}

	private void DidConfig (string text) {
		// Each line is "key,value"; lines without a comma are skipped and anything after a second
		// comma is dropped. Example: the line ui_bt_menu_text,A\B gives the key ui_bt_menu_text
		// with A and B on separate lines.
		string[] lines = text.Replace ("\r", "").Split ("\n"[0]);
		foreach (string line in lines) {
			string[] keyValue = line.Split (","[0]);
			if (keyValue.Length < 2) {
				continue;
			}
			// Dictionary.Add throws on a key already present, so each key may appear only once in
			// the response and this handler may run only once per popup.
			config.Add (keyValue [0], keyValue [1].Replace ("\\", System.Environment.NewLine));
		}
		// Without config nothing more can be shown, so the indicator is hidden and no items are
		// requested.
		if (config.Count == 0) {
			IndicatorManager.instance.Hide (this.gameObject);
			return;
		}
		// These indexer lookups throw if the response lacks a key, so the config must carry every
		// key read here.
		uiImage_Coin.enabled = config ["enable_ui_image_coin"] == "1";
		uiImage_Coin.gameObject.SetActive (uiImage_Coin.enabled);
		// User.chip is formatted into the coin text here and again every frame in Update, so
		// balance changes show while the popup is open.
		uiText_Coin.text = string.Format (config["ui_text_coin"], User.chip);
		uiText_Coin.gameObject.SetActive (uiText_Coin.text != string.Empty);
		uiText_IAB_DISP.text = config ["ui_text_iab_disp"];
		Bt_Menu.SetActive (config["enable_bt_menu"] == "1");
		Bt_History.SetActive (config["enable_bt_history"] == "1");
		Bt_Restore.SetActive (config["enable_bt_restore"] == "1");
		Bt_UsageStatus.SetActive (config["enable_bt_usage_status"] == "1");
		Text label = Bt_Menu.FindDeep("Text", false).GetComponent<Text> ();
		label.text = config ["ui_bt_menu_text"];
		label = Bt_UsageStatus.FindDeep("Text", false).GetComponent<Text> ();
		label.text = config ["ui_bt_usage_status_text"];
		label = Bt_History.FindDeep("Text", false).GetComponent<Text> ();
		label.text = config ["ui_bt_history_text"];
		label = Bt_Restore.FindDeep("Text", false).GetComponent<Text> ();
		label.text = config ["ui_bt_restore_text"];
		label = Bt_Disp_1.FindDeep("Text", false).GetComponent<Text> ();
		label.text = config ["ui_bt_disp1_text"];
		uiText_IAB_DISP.gameObject.SetActive (true);
		Menu_Item.SetActive (false);
		History_Item.SetActive (false);
		// Bt_Next is optional in the scene and is only touched when assigned.
		if (Bt_Next != null) {
			if (config ["show_bt_next_in_title"] == "1") {
				Bt_Next.SetActive (true);
				Text nextLabel = Bt_Next.FindDeep("Text", false).GetComponent<Text> ();
				nextLabel.text = config ["ui_bt_next_in_title_text"];
			} else {
				Bt_Next.SetActive (false);
			}
		}
		// Continues the load chain; the item list is requested only after config exists, because
		// its cost and detail text come from config.
		GetPurchaseInfo ();
	}

	private void GetPurchaseInfo () {
		WWWForm form = new WWWForm ();
		form.AddField ("public_key", "");
		
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("game", "" + IDManager.gamecode);
		data.Add ("store", "" + IDManager.platform);
		form.AddField ("data", EncryptUtility.EncodePayload (data));
		
		RequestData requestData = new RequestData ();
		requestData.www = new WWW (URL_ITEM_PAYMENT_INFO, form);
		requestData.action = DidPurchaseInfo;
		requestQueue.Add (requestData);
	}
	
	private void DidPurchaseInfo (string text) {
		List<object> jsonData = EncryptUtility.DecodePayload (text) as List<object>;
		// Without a decodable list the menu is left as it was, but the history is still requested
		// so the indicator gets hidden.
		if (jsonData == null) {
			GetUserInfo ();
			return;
		}
		int i = 1;
		// itemInfo is rebuilt from scratch, so keys from an earlier load, such as before Restore,
		// do not survive.
		itemInfo = new Dictionary<int, ItemInfo> ();
		foreach (Transform child in Contents_Menu.FindDeep("Contents_Menu").transform) {
			if (child.gameObject == Menu_Item) {
				continue;
			}
			GameObject.Destroy (child.gameObject);
		}
		foreach (Dictionary<string, object> data in jsonData) {
			// Disabled rows are skipped without using up a number. Example: with three rows and
			// the second disabled, the first and third become Bt_Item_1 and Bt_Item_2, keys 1 and
			// 2.
			if (data ["data_enable"].ToString () == "0") {
				continue;
			}
			GameObject go = GameObject.Instantiate (Menu_Item);
			go.SetActive (true);
			go.transform.SetParent (Contents_Menu.FindDeep("Contents_Menu").transform);
			go.name = "Bt_Item_" + i;
			go.transform.localScale = new Vector3 (1f, 1f, 1f);
			Button bt_Buy = go.FindDeep("Bt_Buy").GetComponent<Button> ();
			bt_Buy.enabled = true;
			Text text_Title = go.FindDeep("Text_Title").GetComponent<Text> ();
			text_Title.text = data ["data_item_name"].ToString ();
			Text text_Cost = go.FindDeep("Text_Cost").GetComponent<Text> ();
			if (data ["data_payment_type"].ToString () == "1") {
				text_Cost.text = string.Format (config ["ui_text_cost_type1"], data ["data_price"].ToString ());
			} else {
				text_Cost.text = string.Format (config ["ui_text_cost_type2"], data ["data_price"].ToString ());
			}
			Text text_Detail = go.FindDeep("Text_Detail").GetComponent<Text> ();
			text_Detail.text = config ["ui_bt_detail_text"];
			Image bt_Detail_Image = go.FindDeep("Bt_Detail").GetComponent<Image> ();
			// An empty detail label also hides the detail button's image.
			bt_Detail_Image.enabled = config ["ui_bt_detail_text"] != "";
			ItemInfo info = new ItemInfo ();
			info.id = data ["data_item_id"].ToString ();
			info.title = data ["data_item_name"].ToString ();
			info.disp = data ["data_item_disp"].ToString ();
			itemInfo.Add (i, info);
			i++;
		}
		GetUserInfo ();
	}

	public void Start () {
		if( FilterManager.Instance != null ){ 
			FilterManager.Instance.ShowFilter (-79);
		}
		
		// Loading runs in a coroutine because _Init must wait until the billing manager exists.
		StartCoroutine (_Init ());
	}

	private IEnumerator _Init () {
		while (InAppBillingManager.instance == null) {
			yield return null;
		}
		
		IndicatorManager.instance.Show (this.gameObject);
		GetConfig ();
		// The menu tab is shown at once; its rows appear when the queued requests finish.
		Action_OpenMenu ();
	}
	
	/// <summary>
	/// Leaves the popup for the Loading scene and removes the filter shown in Start.
	/// </summary>
	private void TransMainScene () {
		if(FilterManager.Instance != null){ 
			FilterManager.Instance.HideFilter ();
		}
		Application.LoadLevel ("Loading");
		this.gameObject.SetActive(false);
	}

	public void Update () {
		// Nothing runs until the billing manager is there, as _Init waits for it.
		if (InAppBillingManager.instance == null) {
			return;
		}
		// Fires only on the frame where ikinariIABMode changes from true to false, and only if
		// IsFirstTap returns true on that same frame.
		if( !InAppBillingManager.instance.ikinariIABMode && oldIkinariIABMode && ButtonUtility.IsFirstTap () ){
			TransMainScene ();
		}
		// Updated after the check so the next frame compares against this frame's value.
		oldIkinariIABMode = InAppBillingManager.instance.ikinariIABMode;

		if (config != null && config.ContainsKey ("ui_text_coin")) {
			uiText_Coin.text = string.Format (config["ui_text_coin"], User.chip);
		}

		if (requestQueue.Count == 0) {
			return;
		}
		RequestData requestData = requestQueue [0];
		// A failed request is logged and its handler gets no text, so it takes its failure path and
		// the indicator is hidden.
		if (requestData.www.error != null) {
			Debug.Log (requestData.www.url);
			Debug.LogError (requestData.www.error);
			if (requestData.action != null) {
				requestData.action (string.Empty);
			}
			requestData.www.Dispose ();
			requestQueue.RemoveAt (0);
			return;
		}
		// A request still in progress stays at the head and is checked again next frame.
		if (requestData.www.isDone) {
			if (requestData.action != null) {
				requestData.action (requestData.www.text);
			}
			requestData.www.Dispose ();
			requestQueue.RemoveAt (0);
			return;
		}
	}
	
	public void Action_OpenMenu () {
		WV_Contents_Disp.Hide ();
		Contents_Menu.SetActive (true);
		Contents_History.SetActive (false);
		Contents_Disp.SetActive (false);
	}

	public void Action_OpenHistory () {
		WV_Contents_Disp.Hide ();
		Contents_Menu.SetActive (false);
		Contents_History.SetActive (true);
		Contents_Disp.SetActive (false);
		// Refetches the history each time the tab opens; the previous list is shown until the
		// response arrives.
		GetUserInfo ();
	}

	public void Action_Restore () {
		// After restore and receipt verification, the item list is fetched again, which in turn
		// refetches the history.
		InAppBillingManager.instance.Restore ();
		InAppBillingManager.instance.VerifyReceipt ();
		GetPurchaseInfo ();
	}
	
	public void Action_Disp1 () {
		Item_Detail_Popup.SetActive (false);
		SelectPopup.SetActive (false);
		Contents_Menu.SetActive (false);
		Contents_History.SetActive (false);
		Contents_Disp.SetActive (true);
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("la", User.languageDir);
		data.Add ("code", "" + IDManager.gamecode);
		data.Add ("platform", IDManager.platformName);
		// The web view gets the same language, game code and platform payload as the config
		// request.
		WV_Contents_Disp.SetURL (URL_DISP_MENU + "?data=" + EncryptUtility.EncodePayload (data));
	}

	public void Action_Disp2 () {
		Item_Detail_Popup.SetActive (false);
		SelectPopup.SetActive (false);
		Contents_Menu.SetActive (false);
		Contents_History.SetActive (false);
		Contents_Disp.SetActive (true);
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("la", User.languageDir);
		data.Add ("code", "" + IDManager.gamecode);
		data.Add ("platform", IDManager.platformName);
		WV_Contents_Disp.SetURL (URL_DISP_2 + "?data=" + EncryptUtility.EncodePayload (data));
	}

	public void Action_Disp3 () {
		Item_Detail_Popup.SetActive (false);
		SelectPopup.SetActive (false);
		Contents_Menu.SetActive (false);
		Contents_History.SetActive (false);
		Contents_Disp.SetActive (true);
		Dictionary<string, string> data = new Dictionary<string, string> ();
		data.Add ("la", User.languageDir);
		data.Add ("code", "" + IDManager.gamecode);
		data.Add ("platform", IDManager.platformName);
		WV_Contents_Disp.SetURL (URL_DISP_3 + "?data=" + EncryptUtility.EncodePayload (data));
	}

	public void Action_Buy (string message) {
		// The number GetID returns from the clicked object's name must be a key in itemInfo, or
		// the lookup throws.
		int id = ButtonUtility.GetID (ButtonUtility.GetObj (message).gameObject.name);
		InAppBillingManager.instance.OnBuy (itemInfo [id].id);
	}

	public void Action_OpenUsageStatus () {
		WV_Contents_Disp.Hide ();
		Item_Detail_Popup.SetActive (true);
		Text text_Title = Item_Detail_Popup.FindDeep("Text_Title", false).GetComponent<Text> ();
		text_Title.text = "";
		Text text_Detail = Item_Detail_Popup.FindDeep("Text_Detail", false).GetComponent<Text> ();
		StringBuilder usageLabelStr = new StringBuilder ();
		// Each active reward adds one line; multipliers of 1 or less count as inactive. Example:
		// exp_up 1.5 is formatted into reward_text_exp_up.
		if (GV.GetBool ("no_ad")) {
			usageLabelStr.AppendLine (config ["reward_text_no_ad"]);
		}
		if (GV.GetDouble ("exp_up") > 1) {
			usageLabelStr.AppendLine (string.Format ( config ["reward_text_exp_up"], GV.GetDouble ("exp_up")));
		}
		if (GV.GetDouble ("speed_up") > 1) {
			usageLabelStr.AppendLine (string.Format ( config ["reward_text_speed_up"], GV.GetDouble ("speed_up")));
		}
		if (GV.GetBool ("auto_tap")) {
			usageLabelStr.AppendLine (config ["reward_text_auto_tap"]);
		}
		// If no reward is active, the none text is shown instead of an empty popup.
		if (usageLabelStr.ToString () == "") {
			usageLabelStr.AppendLine (config ["reward_text_none"]);
		}
		text_Detail.text = usageLabelStr.ToString ();
	}

	public void Action_OpenItemDetail (string message) {
		// Unlike Action_Buy, the row name is read from the parent of the message's object.
		int id = ButtonUtility.GetID (ButtonUtility.GetParentObj (message).gameObject.name);
		Item_Detail_Popup.SetActive (true);
		Text text_Title = Item_Detail_Popup.FindDeep("Text_Title", false).GetComponent<Text> ();
		text_Title.text = itemInfo [id].title;
		Text text_Detail = Item_Detail_Popup.FindDeep("Text_Detail", false).GetComponent<Text> ();
		text_Detail.text = itemInfo [id].disp;
	}

	public void Action_CloseItemDetail (string message) {
		ButtonUtility.GetParentObj (message).SetActive (false);
	}

	public void Action_OpenSelectPopup (string message) {
		int id = ButtonUtility.GetID (ButtonUtility.GetParentObj (message).gameObject.name);
		SelectPopup.SetActive (true);
		Text text_Title = SelectPopup.FindDeep("Text_Title", false).GetComponent<Text> ();
		text_Title.text = itemInfo [id].title;
		Text text_Detail = SelectPopup.FindDeep("Text_Detail", false).GetComponent<Text> ();
		text_Detail.text = itemInfo [id].disp;
		Text text_Annotation = SelectPopup.FindDeep("Text_Annotation", false).GetComponent<Text> ();
		text_Annotation.text = config ["buy_annotation"];
		// Giving the select popup's button the row's name lets a buy handler on it resolve the
		// same itemInfo key.
		Bt_SelectPopup.name = ButtonUtility.GetParentObj (message).gameObject.name;
		Text text_Buy = SelectPopup.FindDeep("Text_Buy", false).GetComponent<Text> ();
		text_Buy.text = config ["ui_bt_buy_text"];
		Text text_Rule = SelectPopup.FindDeep("Text_Rule", false).GetComponent<Text> ();
		text_Rule.text = config ["ui_bt_rule_text"];
	}

	public void Action_Close () {
		if(FilterManager.Instance != null){
			FilterManager.Instance.HideFilter ();
		}
		// Pending requests are disposed and dropped, so their handlers never run after the popup
		// is destroyed.
		foreach (RequestData requestData in requestQueue) {
			requestData.www.Dispose ();
		}
		requestQueue.Clear ();
		GameObject.Destroy (this.gameObject);
	}

	public void Action_SkipClose () {
		// The mode is cleared here before the scene change, instead of waiting for Update to see
		// it flip.
		InAppBillingManager.instance.ikinariIABMode = false;
		TransMainScene ();
	}
}
