/*
 * Runs in-app purchases by combining the OpenIAB store plugin with a set of server endpoints. At
 * startup a coroutine waits for server bindings, asks the server about this device's payment
 * history, and then fetches the item catalogue. The catalogue registers SKUs and initializes
 * OpenIAB, whose billing-supported event enables buying and starts a receipt check. A completed
 * store purchase is posted to the server, and an OK reply leads to verification, which grants
 * rewards from each item's reward JSON and reports the granted records back. Server calls are
 * queued as WWW requests and handled one at a time from Update, with the loading indicator shown
 * while they are pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using VelriNex;

using OnePF;

public class InAppBillingManager : MonoBehaviour
{
    /// <summary>
    /// Single live instance: Start destroys any later copy. DidPurchase reads ikinariIABMode
    /// through it.
    /// </summary>
    public static InAppBillingManager instance = null;

    private readonly string URL_ITEM_PAYMENT_INFO = "https://iab.example/game_app/library/iab_api/item_payment_info.php";
    private readonly string URL_USER_PAYMENT_INFO = "https://iab.example/game_app/library/iab_api/user_payment_info.php";
    private readonly string URL_BUY = "https://iab.example/game_app/library/iab_api/buy.php";
    private readonly string URL_VERIFY_RECEIPT = "https://iab.example/game_app/library/iab_api/verify_receipt.php";
    private readonly string URL_APP_RECEIVED = "https://iab.example/game_app/library/iab_api/app_received.php";

    /// <summary>
    /// Set when the first verify reply is handled, even if it does not decode to a list. Read
    /// through FinishFirstVerify.
    /// </summary>
    private bool _firstVerify = false;
    /// <summary>
    /// Becomes true only when OpenIAB reports that billing is supported. OnBuy refuses purchases
    /// until then.
    /// </summary>
    private bool _isInitialized = false;
    public string publicKey = string.Empty;

    /// <summary>
    /// Pending server calls. Update looks only at index 0, so callbacks run in the order the
    /// requests were added.
    /// </summary>
    private List<RequestData> requestQueue = new List<RequestData>();
    /// <summary>
    /// Catalogue keyed by item ID. Each DidPurchaseInfo replaces it entirely, and verification
    /// skips any record whose item is not in it.
    /// </summary>
    public Dictionary<string, ItemInfo> itemInfo = new Dictionary<string, ItemInfo>();
    /// <summary>
    /// Set from the server binding in _Init, cleared there if the user already has payment records,
    /// and cleared again after any purchase reply.
    /// </summary>
    public bool ikinariIABMode = false;
    /// <summary>
    /// Every item ID from catalogue replies, used to query and consume inventory. Each catalogue
    /// reply appends to it and nothing clears it.
    /// </summary>
    private List<string> skuID = new List<string>();
    /// <summary>
    /// Last non-null inventory from OpenIAB. A null result keeps the previous one.
    /// </summary>
    private Inventory _inventory;

    public struct ItemInfo
    {
        public string title;
        public string disp;
        public string price;
        public string paymentType;
        /// <summary>
        /// JSON text that RewardType1 and RewardType2 parse when a record for this item is
        /// verified.
        /// </summary>
        public string reward;
    }

    /// <summary>
    /// Pairs a started WWW with the callback that receives its response text.
    /// </summary>
    public struct RequestData
    {
        public WWW www;
        public Action<string> action;
    }

    public bool Inited()
    {
        return _isInitialized;
    }

    public bool FinishFirstVerify()
    {
        return _firstVerify;
    }

    public void Restore()
    {
	}

    /// <summary>
    /// Each call adds this object's name to the indicator's request list. WaitOut removes every
    /// copy of that name at once, so one WaitOut ends any number of earlier WaitIn calls. The
    /// interstitial call passes 99999 here and 1 in WaitOut.
    /// </summary>
    public void WaitIn(string textLoading)
    {
        Debug.Log(textLoading);
        if (AdManager.instance != null)
        {
            AdManager.instance.DeactiveInterstitial(99999);
        }
        if (IndicatorManager.instance != null)
        {
            IndicatorManager.instance.Show(gameObject);
        }
    }

    public void WaitOut()
    {
        if (AdManager.instance != null)
        {
            AdManager.instance.DeactiveInterstitial(1);
        }
        if (IndicatorManager.instance != null)
        {
            IndicatorManager.instance.Hide(gameObject);
        }
    }

    /// <summary>
    /// The indicator stays up through the store flow until purchaseFailedEvent or Update's handling
    /// of the queued buy reply takes it down. Without initialization the indicator is removed at
    /// once and no store call is made.
    /// </summary>
    public void OnBuy(string itemID)
    {
        WaitIn("購入情報取得中...");

        Debug.Log("OnBuy:" + itemID);

        if (_isInitialized == false)
        {
            WaitOut();
            Debug.Log("初期化が完了していません.");
            return;
        }

        OpenIAB.purchaseProduct(itemID);
    }

	//itemの購入情報を取得する
	public void GetPurchaseInfo()
	{
		// Only queues the catalogue request; DidPurchaseInfo gets the reply from Update. Unlike
		// the other calls, the payload carries the game and store but no device ID.
		WWWForm form = new WWWForm();
		form.AddField("public_key", string.Empty); //本当はいらない

		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("game", "" + IDManager.gamecode);
		requestData.Add("store", "" + IDManager.platform);
		form.AddField("data", EncryptUtility.EncodePayload(requestData));

		RequestData iabRequestData = new RequestData();
		iabRequestData.www = new WWW(URL_ITEM_PAYMENT_INFO, form);
		iabRequestData.action = DidPurchaseInfo;
		requestQueue.Add(iabRequestData);

		WaitIn("課金アイテム情報取得中");
	}

	//item_purchase_idを検証する
	public void VerifyReceipt()
	{
		// Asks the server for this device's payment records, and the reply goes to
		// DidVerifyRceipt. It is called when billing is supported and when the server accepts a
		// purchase.
		WWWForm form = new WWWForm();
		form.AddField("public_key", string.Empty); //本当はいらない

		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("game", "" + IDManager.gamecode);
		requestData.Add("store", "" + IDManager.platform);
		requestData.Add("uid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("data", EncryptUtility.EncodePayload(requestData));

		RequestData iabRequestData = new RequestData();
		iabRequestData.www = new WWW(URL_VERIFY_RECEIPT, form);
		iabRequestData.action = DidVerifyRceipt;
		requestQueue.Add(iabRequestData);
		WaitIn("Downloading...");
	}


    // Use this for initialization
	public void Start()
	{
		// A duplicate destroys itself before it can start a second init coroutine.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		StartCoroutine(_Init());

		// WaitIn and WaitOut key the indicator by this object name.
		name = GetType().ToString();
	}

	// Update is called once per frame
	public void Update()
	{
		// Each frame only the head request is polled. On error its callback is never called, so
		// that step of the chain goes no further; for example, a failed verify gives no reward
		// pass.
		if (requestQueue.Count == 0)
		{
			return;
		}
		RequestData requestData = requestQueue[0];
		if (requestData.www.error != null)
		{
			WaitOut();
			Debug.LogError(requestData.www.error);
			requestData.www.Dispose();
			requestQueue.RemoveAt(0);
			return;
		}
		if (requestData.www.isDone)
		{
			WaitOut();
			// WaitOut runs before the callback because the callback may queue the next request and
			// call WaitIn. The reverse order would remove that new indicator entry.
			if (requestData.action != null) requestData.action(requestData.www.text);

			requestData.www.Dispose();
			requestQueue.RemoveAt(0);
			return;
		}
	}

	//入手報酬のやつ
	private void RewardType1(string raw)
	{
		// Applies the one-time part of an item's reward JSON. A "chip" amount goes to the server
		// chip API with an empty callback, and a value that fails to parse is sent as 0. A "code"
		// value goes to FirstTimeExperience.
		Dictionary<string, object> obj = MiniJSON.Json.Deserialize(raw) as Dictionary<string, object>;
		if (obj == null)
		{
			Debug.LogError("Failed Reward To Json ");
			return;
		}
		if (obj.ContainsKey("chip"))
		{
			int chip = 0;
			int.TryParse(obj["chip"].ToString(), out chip);
            ServerManager.instance.ChipAPI("iab", chip, res => {
            });
		}
		if (obj.ContainsKey("code"))
		{
			Debug.Log(obj["code"].ToString());
			AD_IGAWorks.instance.FirstTimeExperience(obj["code"].ToString());
		}
	}

	//所持報酬のやつ
	private void RewardType2(string raw)
	{
		// Applies the standing part of the reward into GV: flags for no_ad and auto_tap, and
		// doubles for exp_up and speed_up. DidVerifyRceipt calls this for every qualifying record
		// each time verification runs.
		Dictionary<string, object> obj = MiniJSON.Json.Deserialize(raw) as Dictionary<string, object>;
		if (obj == null)
		{
			Debug.LogError("Failed Reward To Json ");
			return;
		}
		if (obj.ContainsKey("no_ad"))
		{
			GV.SetGV("no_ad", true);
		}

		// TryParse sets tmp to 0 when a value fails to parse, so a malformed exp_up or speed_up is
		// stored as 0.
		double tmp = 0;
		if (obj.ContainsKey("exp_up"))
		{
			double.TryParse(obj["exp_up"].ToString(), out tmp);
			GV.SetGV("exp_up", tmp);
		}
		if (obj.ContainsKey("speed_up"))
		{
			double.TryParse(obj["speed_up"].ToString(), out tmp);
			GV.SetGV("speed_up", tmp);
		}
		if (obj.ContainsKey("auto_tap"))
		{
			GV.SetGV("auto_tap", true);
		}
	}

	//報酬を取得したのでサーバーに送る
	private void DidAppReceived(string text)
	{
		// Only the exact text OK counts as success, and either result is only logged.
		if (text == "OK")
		{
			Debug.Log("Successed Did App Received");
		}
		else
		{
			Debug.Log("Failed Did App Received");
		}
	}

	//検証終わった
	private void DidVerifyRceipt(string text)
	{
		// The first verify is marked done before decoding, so FinishFirstVerify turns true even
		// when the reply is not a list.
		WaitOut ();
		_firstVerify = true;
		List<object> arr = EncryptUtility.DecodePayload(text) as List<object>;
		if (arr == null)
		{
			return;
		}

		List<string> receiveIDs = new List<string>();
		// A record is rewarded only if it has the three columns, a payment status of exactly
		// 20000, and an item ID present in itemInfo.
		foreach (Dictionary<string, object> dic in arr)
		{
			//データベースのカラムがあるか
			if (dic.ContainsKey("data_item_id") == false) continue;
			if (dic.ContainsKey("data_payment_status") == false) continue;
			if (dic.ContainsKey("data_app_received_date") == false) continue;

			//入金履歴がない
			if (dic["data_payment_status"] == null || dic["data_payment_status"].ToString() != "20000") continue;

			// Single quotes are stripped before the lookup, so '101' and 101 match the same
			// catalogue key.
			string itemID = dic["data_item_id"].ToString().Replace("'", string.Empty);

			//itemがない
			if (itemInfo.ContainsKey(itemID) == false) continue;

			// A null date becomes empty. An empty date and the all-zero timestamp both mean the
			// one-time reward has not been taken yet.
			string appReceivedDate = dic["data_app_received_date"] == null ? string.Empty : dic["data_app_received_date"].ToString().Replace("'", string.Empty);
			string reward = itemInfo[itemID].reward;

			//受領しておらずシリアライズできた
			if (appReceivedDate == string.Empty || appReceivedDate == "0000-00-00 00:00:00")
			{
				RewardType1(reward);
			}

			//関係なく毎回付与
			RewardType2(reward);

			// Every qualifying record's data_id is reported, including records whose one-time
			// reward was already taken, because RewardType2 ran for them too.
			receiveIDs.Add(dic["data_id"].ToString());
		}

		// The received report is queued even when receiveIDs is empty.
		WWWForm form = new WWWForm();
		form.AddField("public_key", string.Empty); //本当はいらない

		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("game", "" + IDManager.gamecode);
		requestData.Add("store", "" + IDManager.platform);
		requestData.Add("uid", SystemInfo.deviceUniqueIdentifier);
		// Any ",]" in the joined text becomes "]", which drops a comma just before the closing
		// bracket.
		requestData.Add("data_ids", NumberUtility.FromValues(receiveIDs.ToArray()).Replace(",]", "]"));

		form.AddField("data", EncryptUtility.EncodePayload(requestData));

		RequestData iabRequestData = new RequestData();
		iabRequestData.www = new WWW(URL_APP_RECEIVED, form);
		iabRequestData.action = DidAppReceived;
		requestQueue.Add(iabRequestData);
		WaitIn("成果反映中...");
	}

	//受け取ったので検証する
	private void DidPurchase(string text)
	{
		// Only the exact reply OK starts verification, and verification is what grants the reward.
		if (text == "OK")
		{
			VerifyReceipt();
		}
		else
		{
			Debug.Log("Failed Did Purchase");
		}
		// The mode is cleared after any purchase reply, whether it succeeded or not.
		if (instance.ikinariIABMode)
		{
			instance.ikinariIABMode = false;
		}
	}

	//課金情報を取得した
	private void DidPurchaseInfo(string text)
	{
		// A reply that is not a list keeps the old catalogue and skips OpenIAB.init, so
		// billingSupportedEvent is not reached from here.
		WaitOut();
		List<object> arr = EncryptUtility.DecodePayload(text) as List<object>;
		if (arr == null)
		{
			return;
		}
		itemInfo = new Dictionary<string, ItemInfo>();
		foreach (Dictionary<string, object> dic in arr)
		{

			ItemInfo info = new ItemInfo();
			info.title = dic["data_item_name"].ToString();
			info.disp = dic["data_item_disp"].ToString();
			info.price = dic["data_price"].ToString();
			info.paymentType = dic["data_payment_type"].ToString();
			info.reward = dic["data_reward"].ToString();

			string itemID = dic["data_item_id"].ToString();

			// Add throws if one reply repeats an item ID, because itemInfo is new for each reply.
			itemInfo.Add(itemID, info);
			Debug.Log("itemid:" + itemID);

			skuID.Add(itemID);

			// On both stores, the store SKU is the same string as the server item ID.
			OpenIAB.mapSku(itemID, OpenIAB_Android.STORE_GOOGLE, itemID);
			OpenIAB.mapSku (itemID, OpenIAB_iOS.STORE, 			   itemID);
		}

		//OpenIAB初期化
		Options options = new Options();
		options.checkInventoryTimeoutMs = 20000;	//Timeout 20 seconds
		options.discoveryTimeoutMs = 10000;				//Timeout 10 seconds
		// Inventory is not checked during init. billingSupportedEvent queries it explicitly.
		options.checkInventory = false;
		// The key comes from the binding that _Init waited on before the catalogue was requested.
		options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, Server.GetBind("iab_public_key") } };
		options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
		OpenIAB.init(options);
	}

	/// <summary>
	/// Waits in 0.1 s steps, with no time limit, for ServerManager and a non-empty iab_public_key
	/// binding. It then settles ikinariIABMode before fetching the catalogue.
	/// </summary>
	private IEnumerator _Init()
	{
		WaitForSeconds wait = new WaitForSeconds(0.1f);
		while (ServerManager.instance == null)
		{
			yield return wait;
		}
		while (Server.bind == null || Server.GetBind("iab_public_key") == string.Empty)
		{
			yield return wait;
		}
        // Only the exact value "1" turns the mode on.
        ikinariIABMode = Server.GetBind("ikinari_iab") == "1";


		//本当はいらないけどPOSTデータにDictionaryがうまく分解されないので連想配列で送る
		WWWForm form = new WWWForm();
        form.AddField("public_key", string.Empty);
		Dictionary<string,string> requestData = new Dictionary<string,string>();
		requestData.Add("game", "" + IDManager.gamecode);
        requestData.Add("store", "" + IDManager.platform);
        requestData.Add("uid", SystemInfo.deviceUniqueIdentifier);
		form.AddField("data", EncryptUtility.EncodePayload(requestData));

        using (WWW www = new WWW(URL_USER_PAYMENT_INFO, form))
        {
            //ダウンロード
            yield return www;

            if (www.error != null)
            {
                Debug.LogError("Failed Get User Info");
            }
            else
            {
                List<object> arr = EncryptUtility.DecodePayload(www.text) as List<object>;
                // Any existing payment record turns the mode off. A failed request leaves the mode
                // as the binding set it.
                if (arr != null && arr.Count >= 1)
                {
                    ikinariIABMode = false;
                }
            }
        }

        // The catalogue is fetched even if the user info request failed.
        GetPurchaseInfo();
    }

    /// <summary>
    /// Handlers are attached only while the component is enabled, so OpenIAB events raised while it
    /// is disabled are missed.
    /// </summary>
    void OnEnable()
    {
        // Subscribe for purchase events
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;  //InitするとBilling support check result:
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;

        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;

        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// Runs after OpenIAB.init reports billing support. It enables OnBuy, starts the inventory
    /// query whose reply consumes owned items, and verifies receipts with the server.
    /// </summary>
    private void billingSupportedEvent()
    {
        _isInitialized = true;
        Debug.Log("billingSupportedEvent");
        //Load database and restore purchased items.
        OpenIAB.queryInventory(skuID.ToArray());

        VerifyReceipt();
    }
    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }
    /// <summary>
    /// Consumes every owned SKU in skuID. Rewards are decided by server records in DidVerifyRceipt,
    /// not by this inventory.
    /// </summary>
    private void queryInventorySucceededEvent(Inventory inventory)
    {
        Debug.Log("queryInventorySucceededEvent: " + inventory);
        if (inventory != null)
        {
            _inventory = inventory;
        }

        if (_inventory != null)
        {
            foreach (string sku in skuID)
            {
                if (_inventory.HasPurchase(sku))
                {
                    OpenIAB.consumeProduct(_inventory.GetPurchase(sku));
                }
            }
        }
    }
    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }
    /// <summary>
    /// Sends the SKU, order ID and token to the server, then consumes the item in the store at
    /// once, before the server replies. The reward waits for DidPurchase and verification.
    /// </summary>
    private void purchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);

        WWWForm form = new WWWForm();
        form.AddField("public_key", string.Empty); //本当はいらない

        Dictionary<string, string> requestData = new Dictionary<string, string>();
        requestData.Add("game", "" + IDManager.gamecode);
        requestData.Add("store", "" + IDManager.platform);
        requestData.Add("uid", SystemInfo.deviceUniqueIdentifier);
		requestData.Add("item_id", purchase.Sku);
		requestData.Add("order_id", purchase.OrderId);
		requestData.Add("purchase_token", purchase.Token);
        form.AddField("data", EncryptUtility.EncodePayload(requestData));

        RequestData iabRequestData = new RequestData();
        iabRequestData.www = new WWW(URL_BUY, form);
        iabRequestData.action = DidPurchase;
        requestQueue.Add(iabRequestData);

		OpenIAB.consumeProduct (purchase);

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.buy(purchase.Sku);

        WaitIn("購入中...");
    }
    /// <summary>
    /// Ends the wait that OnBuy started.
    /// </summary>
    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        WaitOut();
        Debug.Log("purchaseFailedEvent: " + errorCode + "/" + errorMessage);
    }
    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }
}
