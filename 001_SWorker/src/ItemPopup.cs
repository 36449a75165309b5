/*
 * Shows an item popup with a title, a description and an enlarged icon, in buy mode when a
 * callback is given and close-only otherwise. In buy mode Update enables the buy button only while
 * DataManager.Prod covers the cost. Buying passes the key to the callback, and once explanation 10
 * has been seen it counts purchases and shows an interstitial ad each time a server-set threshold
 * is reached. Closing clears the callback, hides the green filter shown in Start and destroys the
 * popup.
 */
using UnityEngine;

using VelriNex;

using System;
using UnityEngine.UI;


public class ItemPopup : MonoBehaviour {
	public TextMesh tmTitle;
	public TextMesh tmExplain1;
	public SpriteRenderer srIcon;
	public GameObject Bt_Buy;
	public GameObject Bt_Close;

	public Action<string> buyCallback;

	public string key = string.Empty;
	public double cost = 0;

	/// <summary>
	/// Static, so the count is shared by every popup and survives each one being destroyed.
	/// </summary>
	static int item_interstitial_cnt = 0;

	// Use this for initialization
	void Start () {
		FilterManager.Instance.ShowFilter (eFilterType.Green);
	}

	public void Action_UpdatePopup( string title, string explain1, string iconPath, Color iconColor, string _key, double _cost, Action<string> callback = null  ) {
		this.tmTitle.text = title;
		this.tmExplain1.text = explain1;
		// Loads the large variant of the icon, so "a.png" becomes "aL.png".
		srIcon.sprite = Util.GetSprite (iconPath.Replace(".png", "L.png"), new Vector2 (0.5f, 0.5f));
		srIcon.color = iconColor;

		if ( callback == null ) {
			this.Bt_Buy.SetActive (false);
			this.Bt_Close.SetActive (true);
		} else {
			this.buyCallback = callback;
			this.Bt_Buy.SetActive (true);
			this.Bt_Close.SetActive (false);
		}

		this.key = _key;
		this.cost = _cost;

	}

	void Update() {
		// Close-only popups have no buy button to update.
		if ( this.buyCallback == null ) return;

		Button bt_buy = Bt_Buy.GetComponent<Button>();
		// With Prod 99 and cost 100 the button is disabled; at Prod 100 it is enabled again.
		if ( DataManager.Instance.Prod < this.cost ) {
			bt_buy.interactable = false;
		} else {
			bt_buy.interactable = true;
		}
	}

	public void Action_Buy() {
		if (buyCallback != null) {
			this.buyCallback (this.key);
		}

		bool skipAd = true;
		if ( ExplainManager.Instance != null && ExplainManager.Instance.isExplained[10] == true ) {
			skipAd = false;
		}
		if ( skipAd ) { SoundManager.Instance.PlaySE (eSE.Confirm); return; }

		item_interstitial_cnt++;
		int interstitial_disp_threshold = 10;
		// The server value replaces the default of 10; if it fails to parse, TryParse sets it to
		// 0, so the default is put back.
		if ( !int.TryParse(Server.GetBind("item_interstitial_cnt", 0), out interstitial_disp_threshold) ) {
			interstitial_disp_threshold = 10;
		}
		// With the default of 10, the tenth counted purchase shows the ad and resets the count; a
		// server value of 0 or less shows it on every purchase.
		if ( item_interstitial_cnt >= interstitial_disp_threshold ) {
			item_interstitial_cnt = 0;
			AdManager.ins.ShowInterstitial( "item_inter", null );
		}
		// Purchases that skip the ad count play the same sound in the early return above.
		SoundManager.Instance.PlaySE (eSE.Confirm);
	}

	public void Action_Close( string text ) {
		buyCallback = null;
		FilterManager.Instance.HideFilter();
		Destroy(this.gameObject);
	}
}
