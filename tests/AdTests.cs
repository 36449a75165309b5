/*
 * Each test boots a fresh session through Play, brings it to Main past the tutorial and drives it
 * with typed commands, then checks which interstitials were shown by counting log lines that begin
 * "[ad] admob interstitial" and a type. The log holds every line since the boot, so a count only
 * grows within a test. Some tests change the server's config through Play.Config, whose keys are
 * read ahead of conf.txt, and one re-runs AdManager's start-up so that its keys take effect.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using AudienceNetwork;
using UnityEngine;
using Xunit;

// Interstitials by their counts, the total-production milestone and its result popup, the interstitial limit.
public class AdTests
{
	/// <summary>
	/// Counts by prefix, so a type whose name begins another type's name would count both.
	/// </summary>
	static int Shown(Play play, string type) { return play.Log.Count(l => l.StartsWith("[ad] admob interstitial " + type)); }

	[Fact]
	public void StartsWithAnInterstitialAndTheFifthTransitionShowsOne()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			Assert.True(AdManager.ins.isInited);
			// The boot's start interstitial is already logged once Main is reached.
			Assert.Equal(1, Shown(play, "start_inter"));
			play.Open("PurchaseButton");
			play.Do("tap CommonScene/Footer/ProdButton");
			play.Do("tap CommonScene/Footer/PurchaseButton");
			// Opening the shop and the two footer taps after it bring no transition interstitial;
			// the next tap to ProdScene brings one.
			Assert.Equal(0, Shown(play, "trans_inter"));
			play.Do("tap CommonScene/Footer/ProdButton");
			Assert.Equal(1, Shown(play, "trans_inter"));
		}
	}

	[Fact]
	public void MilestoneOpensTheResultPopupAndItsCloseShowsAnInterstitial()
	{
		using (var play = new Play(false, "Explained0=true", "SUMPROD=995").ToMain()) {
			play.Do("wait 6");
			// From the saved total of 995, five taps reach the 1,000 milestone that the popup's
			// title reports.
			for (int i = 0; i < 5; i++) play.Do("tap ProdScene/TouchProd");
			play.Until(() => GameObject.Find("ResultPopup") != null, 3);
			Assert.Equal("1,000お金(1.0A)たまりました!", Play.Text("ResultPopup/Text_Title"));
			// Shown once as the popup opens.
			Assert.Equal(1, Shown(play, "total_prod_inter"));
			play.Do("wait 5");
			play.Do("click ResultPopup/Bt_Close");
			Assert.Null(GameObject.Find("ResultPopup"));
			// Shown once more as the popup closes, so the count goes from 1 to 2.
			Assert.Equal(2, Shown(play, "total_prod_inter"));
		}
	}

	[Fact]
	public void TapsProducerPurchasesItemPurchasesAndResumesCountToTheirInterstitials()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000000000").ToMain()) {
			play.Do("wait 6");
			for (int i = 0; i < 29; i++) play.Do("tap ProdScene/TouchProd");
			// The tap interstitial comes on the 30th producer tap: 29 taps give 0, and one more
			// gives 1.
			Assert.Equal(0, Shown(play, "tap_inter"));
			play.Do("tap ProdScene/TouchProd");
			Assert.Equal(1, Shown(play, "tap_inter"));
			play.Do("wait 5");
			for (int i = 0; i < 10; i++) play.Do("click ProdScene/ItemList/Content/0/Root/Bt_Buy");
			// Ten purchases of item 0 bring one autoprod interstitial, and three pause-resume
			// cycles bring one pause interstitial.
			Assert.Equal(1, Shown(play, "autoprod_inter"));
			play.Do("wait 5");
			for (int i = 0; i < 3; i++) { play.Do("pause"); play.Do("resume"); }
			Assert.Equal(1, Shown(play, "pause_inter"));
			play.Do("wait 5");
			// Items 1 and 2 are opened here; the three manager purchases that follow, AutoProd0 to
			// AutoProd2, bring one item interstitial.
			play.Do("click ProdScene/ItemList/Content/1/NotOpen/Bt_NotOpen");
			play.Do("click ProdScene/ItemList/Content/2/NotOpen/Bt_NotOpen");
			play.Open("PurchaseButton");
			for (int i = 0; i < 3; i++) {
				play.Do("click PurchaseScene/PurchaseView/Scroll/VGroupShop/Managers/AutoProd" + i + "Manager");
				play.Do("click ItemPopup/Bt_Buy");
			}
			Assert.Equal(1, Shown(play, "item_inter"));
		}
	}

	// A count the server gives as no number keeps the default of 10 for a producer's tap and an item purchase.
	[Fact]
	public void ANonNumericServerCountKeepsTheDefaultOfTen()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000000000").ToMain()) {
			// Play.Config reads these keys ahead of conf.txt, so "none" replaces the file's counts
			// for both interstitials.
			Play.Config("tap_interstitial_cnt,none\nitem_interstitial_cnt,none");
			play.Do("wait 6");
			// Ten icon clicks, 2.2 s apart: before each click the count is still 0, and after the
			// tenth it is 1, the default of 10.
			for (int i = 0; i < 10; i++) {
				Assert.Equal(0, Shown(play, "tap_inter"));
				play.Do("click ProdScene/ItemList/Content/0/Bt_Icon");
				play.Do("wait 2.2");
			}
			Assert.Equal(1, Shown(play, "tap_inter"));
			play.Open("PurchaseButton");
			play.Do("click PurchaseScene/PurchaseView/Scroll/VGroupShop/Managers/AutoProd0Manager");
			play.Do("click ItemPopup/Bt_Buy");
			// The manager was bought (autoprodAuto is 1), yet one purchase is under the default of
			// 10, so no item interstitial is shown.
			Assert.Equal(1, play.DM.autoprodAuto["AutoProd0"]);
			Assert.Equal(0, Shown(play, "item_inter"));
		}
	}

	[Fact]
	public void InterstitialOverItsLimitRaisesTheLimitAlertInstead()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			// The server's config with no resume interstitial allowed.
			Play.Config("pause_limit_cnt,0\npause_limit_interval,86400\npause_limit_recovery_interval,3600");
			play.Do("wait 5");
			for (int i = 0; i < 3; i++) { play.Do("pause"); play.Do("resume"); }
			// With a limit count of 0, the three cycles show no pause interstitial, and the limit
			// alert is raised instead.
			Assert.Equal(0, Shown(play, "pause_inter"));
			Assert.True(play.Logged("[dialog]  / 広告の表示回数が上限に達しました。"));
			// The game stands still (timeScale 0) while the alert is open; its yes sets timeScale
			// back to 1 and saves admob_limit_alert as 1.
			Assert.Equal(0f, Time.timeScale);
			play.Do("dialog yes");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(1, PlayerPrefs.GetInt("admob_limit_alert"));
		}
	}

	// The server's interstitial delay holds each interstitial picked, and none is shown when the start one is off.
	[Fact]
	public void ServerDelayHoldsEachPickedInterstitialOnly()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			// The ad manager's start-up read again with the server's delay set and the start interstitial off.
			Play.Config("delay_inter_time,3\nis_start_interstitial,0");
			// Init is private and found by its name, so renaming it breaks this test; it is run
			// again as a coroutine on the ad manager.
			AdManager.ins.StartCoroutine((IEnumerator)typeof(AdManager).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(AdManager.ins, null));
			play.Do("wait 5");
			// Still 1, from the first boot: the re-run Init, with the start interstitial off, adds
			// none.
			Assert.Equal(1, Shown(play, "start_inter"));
			for (int i = 0; i < 30; i++) play.Do("tap ProdScene/TouchProd");
			play.Do("wait 1");
			// Thirty taps pick the tap interstitial, which the 3 s delay holds back: none after 1
			// s, one after 4 s.
			Assert.Equal(0, Shown(play, "tap_inter"));
			play.Do("wait 3");
			Assert.Equal(1, Shown(play, "tap_inter"));
		}
	}

	// An Audience Network load that never answers is given up after interstitial_timeout_facebook (5 s).
	[Fact]
	public void AudienceNetworkLoadsThatNeverAnswerAreGivenUp()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			var fb = FacebookManager.instance;
			// The private fields are read by name; renaming interstitialAd or rewardedVideoAd
			// breaks this test.
			FieldInfo inter = typeof(FacebookManager).GetField("interstitialAd", BindingFlags.NonPublic | BindingFlags.Instance);
			FieldInfo video = typeof(FacebookManager).GetField("rewardedVideoAd", BindingFlags.NonPublic | BindingFlags.Instance);
			// After the request, the ad's load callback is cleared, so the load never reports
			// back.
			fb.RequestInterstitial();
			((InterstitialAd)inter.GetValue(fb)).InterstitialAdDidLoad = null;
			play.Do("wait 2");
			// At 2 s the status is still Loading; by 6 s, past the 5 s limit, it is Ready again
			// and IndicatorManager no longer lists the manager's object.
			Assert.Equal(FacebookManager.INTERSTITIAL_STATUS.Loading, fb.interStatus);
			play.Do("wait 4");
			Assert.Equal(FacebookManager.INTERSTITIAL_STATUS.Ready, fb.interStatus);
			Assert.False(IndicatorManager.instance.ContainsObj(fb.gameObject));

			// The rewarded video is given up the same way; after both, AdManager holds no no-ad
			// lock.
			fb.RequestRewardedVideoAd();
			((RewardedVideoAd)video.GetValue(fb)).RewardedVideoAdDidLoad = null;
			play.Do("wait 2");
			Assert.Equal(FacebookManager.REWARDED_AD_STATUS.Loading, fb.rewardedAdStatus);
			play.Do("wait 4");
			Assert.Equal(FacebookManager.REWARDED_AD_STATUS.Ready, fb.rewardedAdStatus);
			Assert.False(IndicatorManager.instance.ContainsObj(fb.gameObject));
			Assert.False(AdManager.IsLockingNoAD());
		}
	}
}
