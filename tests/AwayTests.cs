/*
 * Each test pauses a session, lets time pass with the wait command, resumes and checks what the
 * game made of the time away: production added, requests the server saw, dialogs and saved counts.
 * Broom boots a player whose one producer runs by itself, so its gain over a known span can be
 * checked against a range. The last test disposes of a session while it is paused and boots again
 * on the same data folder.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Away from the app: pause, time passing on the shared clock, resume; the indicators.
public class AwayTests
{
	// A player past the tutorial whose broom (AutoProd0: 1 GP every 2 s) runs by itself (its manager bought).
	static Play Broom()
	{
		return new Play(false, "Explained0=true", "AutoProdStatus=[0,3,3,]", "AutoProdNum=[1,0,0,]", "AutoProdSpeed=[1,1,1,]",
			"AutoProdTimer=[2,0,0,]", "AutoProdTime=[2,0,0,]", "AutoProdAuto=[1,0,0,]").ToMain();
	}

	/// <summary>
	/// The requests the server saw for the analytics page, in the order they were sent.
	/// </summary>
	static string[] Analytics(Play play)
	{
		return play.Host.Server.Requests.Where(r => r.Contains("/game_app/gameinfo_analytics.php")).ToArray();
	}

	[Fact]
	public void ProductionWhileAwayIsAppliedOnResume()
	{
		using (var play = Broom()) {
			play.Do("wait 5");
			double before = play.DM.Prod;
			int chips = play.Sent("chip_api");
			play.Do("pause");
			// 600 s away at 1 GP every 2 s gives 300; the range up to 302 leaves room for the play
			// around the pause.
			play.Do("wait 600");
			play.Do("resume");
			play.Until(() => BackGroundManager.Instance.isCalced);
			Assert.InRange(play.DM.Prod - before, 300, 302);
			// The resume sends one more chip_api request.
			play.Until(() => play.Sent("chip_api") == chips + 1);
			var posts = Analytics(play);
			// There are two analytics posts: the boot's, with boot=1 and the tracking ID, and then
			// one without boot=1.
			Assert.Equal(2, posts.Length);
			Assert.Contains("boot=1", posts[0]);
			Assert.Contains("tid=" + IDManager.instance.trackingID, posts[0]);
			Assert.DoesNotContain("boot=1", posts[1]);
			play.Do("memory");
			Assert.True(play.Logged("onLowMemory"));
		}
	}

	[Fact]
	public void ResumeDropsAReplyOutsideTheClockCheckAndQuitsWhenBlacklisted()
	{
		using (var play = Broom()) {
			play.Do("pause");
			play.Do("wait 600");
			double before = play.DM.Prod;
			play.DM.onPauseTime += 100; // the server counts 500 s away; the device's 600 s is 60 or more beyond it
			play.Host.Server.Black(SystemInfo.deviceUniqueIdentifier);
			play.Do("resume");
			play.Until(() => play.Logged("ServerTime - DeviceTime"));
			play.Do("wait 2");
			// The time away is dropped: no background calculation runs and at most 3 GP are
			// gained, from the 2 s wait after the resume.
			Assert.False(BackGroundManager.Instance.isCalced);
			Assert.InRange(play.DM.Prod - before, 0, 3);
			// The blacklisted device ID then brings up the connection-error dialog, and its yes
			// quits the app.
			play.Until(() => play.Logged("[dialog] 接続エラー"));
			play.Do("dialog yes");
			Assert.True(play.Logged("[quit]"));
		}
	}

	[Fact]
	public void ResumesCountTowardsThePauseInterstitialAndTheReviewAndThePostsCountTheAd()
	{
		using (var play = Broom()) {
			int starts = PlayerPrefs.GetInt("nowStartUpCnt");
			for (int i = 0; i < 4; i++) {
				play.Do("pause");
				play.Do("wait 10");
				play.Do("resume");
				play.Do("wait 2");
			}
			// A pause interstitial is shown during the four resumes; afterwards no indicator is up
			// and every behaviour under ManagerManager is enabled.
			Assert.True(play.Logged("pause_inter"));
			Assert.False(IndicatorManager.instance.IsShowing());
			Assert.All(GameObject.Find("ManagerManager").GetComponentsInChildren<MonoBehaviour>(), mb => Assert.True(mb.enabled));
			Assert.Contains("total_ad_cnt=1", Analytics(play).Last());
			Assert.Equal(starts + 4, PlayerPrefs.GetInt("nowStartUpCnt")); // ReviewManager.CheckPoint_Pause counts each resume

			// While IndicatorManager lists a request, its indicator covers the screen and takes the taps.
			IndicatorManager.instance.Show("test");
			// The indicator takes the footer tap, so no NaviPopup opens.
			play.Do("tap CommonScene/Footer/PurchaseButton");
			GameObject indicator = IndicatorManager.instance.indicator;
			Assert.True(indicator.activeSelf && indicator.GetComponent<SpriteRenderer>().enabled && indicator.GetComponent<BoxCollider2D>().enabled);
			Assert.Null(GameObject.Find("NaviPopup"));
			IndicatorManager.instance.Hide("test");
			// After Hide, the same button opens the shop.
			play.Open("PurchaseButton");
			Assert.Equal("PurchaseScene", SceneCreator.Instance.nowScene.name);
			// FilterManager's indicator is the Indicator view, drawn until HideIndicator.
			FilterManager.Instance.ShowIndicator(10);
			play.Do("wait 1");
			Assert.All(Indicator.instance.gameObject.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
			FilterManager.Instance.HideIndicator();
			play.Do("wait 1");
			Assert.All(Indicator.instance.gameObject.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
		}
	}

	[Fact]
	public void RestartAfterDyingInTheBackgroundTakesTheQuitBackPath()
	{
		using (var play = Broom()) {
			// The session ends while paused, with no resume; the next boot keeps its data folder.
			play.Do("pause");
		}
		using (var play = new Play(true).ToMain()) {
			Assert.True(play.Logged("アプリが落ちていたので"));
			Assert.Equal("false", play.DM.isQuitBack);
		}
	}
}
