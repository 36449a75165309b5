/*
 * Exercises the in-app purchase popup opened from the shop's coin section, with the test server
 * behind Play.Host. OpenPurchaseScreen waits for the item menu to load, and Buy takes one item
 * through its buy and select buttons. A buy fails unless OpenIAB.TestSetPurchase has named a
 * product first; the tests count requests to the iab_api paths and compare the chip totals on the
 * server and on the client.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	static Play OpenPurchaseScreen()
	{
		var play = new Play(false, "Explained0=true").ToMain();
		play.Open("PurchaseButton");
		play.Do("click PurchaseScene/PurchaseView/Scroll/VGroupShop/Coin/Bt_IAB");
		// The menu counts as loaded once the third item exists and the indicator is hidden.
		play.Until(() => GameObject.Find("IABPopup/Contents_Menu/Bt_Item_3") != null && !IndicatorManager.instance.IsShowing());
		return play;
	}

	static void Buy(Play play, int item)
	{
		play.Do("click IABPopup/Contents_Menu/Bt_Item_" + item + "/Bt_Buy");
		play.Do("click IABPopup/SelectPopup/Bt_Item_" + item);
		play.Do("wait 3");
		play.Do("click IABPopup/SelectPopup/Bt_Close");
	}

	[Fact]
	public void ShowsItemsAndEmptyHistoryRefusesUnpaidBuyAndShowsNoUsage()
	{
		using (var play = OpenPurchaseScreen()) {
			Assert.Equal("チップ100枚", Play.Text("IABPopup/Contents_Menu/Bt_Item_1/Text_Title"));
			Assert.Equal("月額360円", Play.Text("IABPopup/Contents_Menu/Bt_Item_3/Text_Cost"));
			Assert.True(play.Logged("list:IABPopup"));
			play.Do("click IABPopup/Bt_History");
			play.Do("wait 2");
			Assert.Null(GameObject.Find("IABPopup/Contents_History/Bt_Item_1"));

			play.Do("click IABPopup/Bt_Menu");
			// No purchase was set up, so the buy fails before any buy.php request and leaves 0
			// chips.
			Buy(play, 1);
			Assert.True(play.Logged("purchaseFailedEvent"));
			Assert.Equal(0, play.Sent("/iab_api/buy.php"));
			Assert.Equal(0, VelriNex.User.chip);
			Assert.False(IndicatorManager.instance.IsShowing());

			play.Do("click IABPopup/Bt_UsageStatus");
			Assert.Equal("利用中の特典はありません", Play.Text("IABPopup/Item_Detail_Popup/Text_Detail").Trim());
			play.Do("click IABPopup/Bt_Disp_1");
			Assert.Contains("/iab_api/disp_menu.php?data=", GameObject.Find("IABPopup/Contents_Disp").GetComponent<WebViewUtil>().url);
			play.Do("click IABPopup/Bt_Close");
			Assert.Null(GameObject.Find("IABPopup"));
		}
	}

	[Fact]
	public void PurchaseSetByTheTestIsVerifiedAndRewardedOnce()
	{
		using (var play = OpenPurchaseScreen()) {
			string uid = SystemInfo.deviceUniqueIdentifier;
			// Each TestSetPurchase call sets up the product that the following Buy succeeds with:
			// 500 chips, then the no-ad subscription, for two buy.php requests in all.
			OnePF.OpenIAB.TestSetPurchase("chip500");
			Buy(play, 2);
			OnePF.OpenIAB.TestSetPurchase("noad");
			Buy(play, 3);
			Assert.Equal(500, play.Host.Server.Chips(uid));
			Assert.Equal(500, VelriNex.User.chip);
			Assert.Equal(2, play.Sent("/iab_api/buy.php"));

			play.Do("click IABPopup/Bt_History");
			play.Do("wait 2");
			Assert.Equal("成功", Play.Text("IABPopup/Contents_History/Bt_Item_1/Text_Status"));
			Assert.StartsWith("継続中\n", Play.Text("IABPopup/Contents_History/Bt_Item_2/Text_Status"));
			play.Do("click IABPopup/Bt_UsageStatus");
			Assert.Equal("広告なし", Play.Text("IABPopup/Item_Detail_Popup/Text_Detail").Trim());

			int verified = play.Sent("/iab_api/verify_receipt.php");
			// Restore verifies the receipts once more but grants nothing: the server still holds
			// 500.
			play.Do("click IABPopup/Bt_Restore");
			play.Do("wait 3");
			Assert.Equal(verified + 1, play.Sent("/iab_api/verify_receipt.php"));
			Assert.Equal(500, play.Host.Server.Chips(uid));
			Assert.False(IndicatorManager.instance.IsShowing());

			// The pass: the fifth transition shows no interstitial, and no banner shows once the rotation comes round.
			play.Do("click IABPopup/Bt_Close");
			play.Do("wait 31");
			// Counts banner log lines that are not hide events, so an unchanged count means no
			// banner was shown.
			System.Func<int> banners = () => play.Log.Count(l => l.StartsWith("[ad] ") && l.Contains(" banner") && !l.EndsWith("hidden"));
			int shown = banners();
			// Alternates the footer taps Prod, Purchase, Prod, Purchase, Prod.
			for (int i = 0; i < 5; i++) play.Do("tap CommonScene/Footer/" + (i % 2 == 0 ? "ProdButton" : "PurchaseButton"));
			play.Do("wait 31");
			Assert.False(play.Logged("[ad] admob interstitial trans_inter"));
			Assert.True(play.Logged("Failed ShowInterstitial because no ad function"));
			Assert.Equal(shown, banners());
		}
	}

	// With the server unreachable the config request fails: the indicator goes away and the popup can be closed.
	[Fact]
	public void FailedConfigRequestHidesTheIndicator()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			play.Open("PurchaseButton");
			// The server stops after the shop opens, so only the IAB popup's own config request
			// fails.
			play.Host.Server.Stop();
			play.Do("click PurchaseScene/PurchaseView/Scroll/VGroupShop/Coin/Bt_IAB");
			play.Do("wait 3");
			Assert.True(play.Logged("/iab_api/default_config.php"));
			Assert.False(IndicatorManager.instance.IsShowing());
			play.Do("click IABPopup/Bt_Close");
			Assert.Null(GameObject.Find("IABPopup"));
		}
	}
}
