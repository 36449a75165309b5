/*
 * Covers the ways the game grants chips for sharing and reviewing, and the review or mail prompt
 * at start. Player boots with 999 GP so the share texts read 999.0, and Chips waits until the
 * server's count and User.chip agree on one value. Shares grant 5 chips each, up to three a day; a
 * fourth is met with the limit dialog and grants nothing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using VelriNex;
using Xunit;

// Sharing (share chips within the daily limit), the screenshot share, the review prompt and the row below the producers.
public class ShareTests
{
	static Play Player()
	{
		var play = new Play(false, "Explained0=true", "prod=999").ToMain();
		play.Do("wait 2");
		return play;
	}

	static void Chips(Play play, int chips)
	{
		play.Until(() => play.Host.Server.Chips(User.uid) == chips && User.chip == chips);
	}

	[Fact]
	public void SharesAddChipsUntilTheDailyLimit()
	{
		using (var play = Player()) {
			// Three routes each add 5: the row under the producers, the status screen and the
			// shop, giving 5, 10 and 15 and a shareCnt of 3.
			play.Do("tap ProdScene/Attraction/Share");
			play.Do("tap CommonScene/PopupInit/Popup/Bt_Buy");
			Chips(play, 5);
			Assert.True(play.Logged("[share] お掃除中! いま999.0お金たまってるよ"));
			play.Open("StatusButton");
			play.Do("click StatusScene/StatusView/Bt_Share");
			Chips(play, 10);
			play.Open("PurchaseButton");
			play.Do("click PurchaseView/Scroll/VGroupShop/Coin/Bt_Share");
			play.Do("click SharePopup/Bt_Share");
			Chips(play, 15);
			Assert.Equal(3, PlayerPrefs.GetInt("shareCnt"));

			play.Do("click PurchaseView/Scroll/VGroupShop/Coin/Bt_Share");
			play.Do("click SharePopup/Bt_Share");
			play.Until(() => DialogManager.instance.pending);
			Assert.True(play.Logged("シェアのごほうびは上限です。"));
			play.Do("dialog yes");
			play.Do("wait 2");
			Assert.Equal(15, play.Host.Server.Chips(User.uid));

			// A day away while paused lifts the limit, so the next share reaches 20.
			play.Do("pause");
			play.Do("wait 86400");
			play.Do("resume");
			play.Do("click PurchaseView/Scroll/VGroupShop/Coin/Bt_Share");
			play.Do("click SharePopup/Bt_Share");
			Chips(play, 20);
		}
	}

	[Fact]
	public void ScreenshotIsWrittenScannedAndSharedForChipsUntilTheDailyLimit()
	{
		using (var play = Player()) {
			// The first three screenshot shares give 5, 10 and 15; the fourth ends at the limit
			// dialog with the server still at 15.
			for (int share = 1; share <= 4; share++) {
				play.Do("tap CommonScene/Header/CaptureScreenShotButton");
				play.Do("wait 2");
				string shot = Play.Data + "/Img/src.png";
				Assert.True(File.Exists(shot));
				Assert.True(play.Logged("[media] scan " + shot));
				play.Do("tap CommonScene/PopupInit/Popup/Bt_Buy");
				Assert.True(play.Logged("[share] お掃除中! いま999.0お金たまってるよ https://server.example/share " + shot));
				if (share < 4) Chips(play, 5 * share);
			}
			play.Until(() => DialogManager.instance.pending);
			Assert.True(play.Logged("シェアのごほうびは上限です。"));
			play.Do("dialog yes");
			play.Do("wait 2");
			Assert.Equal(15, play.Host.Server.Chips(User.uid));
		}
	}

	[Fact]
	public void ReviewGrantsItsPointsOnce()
	{
		using (var play = Player()) {
			// The first AutoProd1 is the review key (review_or_mailto_stage): the prompt, then the store.
			play.Do("click ProdScene/ItemList/Content/1/NotOpen/Bt_NotOpen");
			Assert.True(play.Logged("このアプリを楽しんでいますか?"));
			play.Do("dialog yes");
			play.Do("dialog yes");
			Chips(play, 10);
			Assert.True(play.Logged("[url] https://server.example/review"));

			play.Open("PurchaseButton");
			play.Do("click PurchaseView/Scroll/VGroupShop/Coin/Bt_Review");
			play.Do("click ReviewPopup/Bt_Review");
			play.Do("wait 3");
			Assert.Equal(2, play.Log.Count(l => l == "[url] https://server.example/review"));
			Assert.Equal(10, play.Host.Server.Chips(User.uid));
		}
	}

	// The row below the producers: Review, Wall and IAB open their popups at each tap.
	[Fact]
	public void AttractionRowOpensItsPopupsEachTime()
	{
		using (var play = Player()) {
			// Two rounds: the review page opens twice but the total stays at 10 chips, and each
			// wall tap logs one offer wall and leaves no filter behind.
			for (int i = 0; i < 2; i++) {
				play.Do("tap ProdScene/Attraction/Review");
				play.Do("click ReviewPopup/Bt_Review");
				play.Do("wait 3");
				play.Do("click ReviewPopup/Bt_Close");
				play.Do("tap ProdScene/Attraction/Wall");
				play.Do("tap WallPopup/Pattern3/bt_wall_3");
				play.Do("tap WallPopup/bt_close");
			}
			Assert.Equal(2, play.Log.Count(l => l == "[url] https://server.example/review"));
			Assert.Equal(10, play.Host.Server.Chips(User.uid));
			Assert.Equal(2, play.Log.Count(l => l == "[ad] noah offer wall"));
			Assert.Null(FilterManager.Instance.filter);
			play.Do("tap ProdScene/Attraction/IAB");
			play.Until(() => GameObject.Find("IABPopup/Contents_Menu/Bt_Item_3") != null && !IndicatorManager.instance.IsShowing());
		}
	}

	[Fact]
	public void FifthStartOffersTheReviewOrAMail()
	{
		// Starts one to four show no prompt, the first from fresh data and the rest reusing it;
		// the fifth shows it, and refusing it offers a mail link that grants no chips.
		for (int start = 1; start < 5; start++) {
			using (var play = new Play(start > 1, "Explained0=true").ToMain()) {
				play.Do("wait 2");
				Assert.False(DialogManager.instance.pending);
				play.Do("quit");
			}
		}
		using (var play = new Play(true).ToMain()) {
			play.Until(() => DialogManager.instance.pending);
			play.Do("dialog no");
			Assert.True(play.Logged("ご意見をメールで送りますか?"));
			play.Do("dialog yes");
			Assert.True(play.Logged("[url] mailto:"));
			Assert.Equal(0, play.Host.Server.Chips(User.uid));
		}
	}
}
