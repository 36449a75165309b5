/*
 * Plays the shop and status screens: buying managers and speed items with GP, spending chips on a
 * boost, locked and closed item states, the status readouts and the back key. Spent measures GP
 * paid out as sumprod minus Prod, so each price is checked as the change in Spent across one buy.
 * Two tests edit DM tables or item states directly to reach their case.
 */
using UnityEngine;
using VelriNex;
using Xunit;

// The shop (PurchaseScene) and status (StatusScene) screens, played through the Host.
public class ShopTests
{
	const string Shop = "PurchaseScene/PurchaseView/Scroll/VGroupShop/";

	// GP spent so far: SetAddProd adds to both totals, a purchase takes from the current GP only.
	static double Spent(Play play) { return play.DM.sumprod - play.DM.Prod; }

	[Fact]
	public void ManagerRunsTheProducerAloneAndTuneUpMultipliesItsSpeed()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			play.Do("wait 1");
			// Four buys take AutoProd0 to 5 units; with no manager yet, sumSpeed stays 0 and the
			// next row's manager shows closed.
			for (int i = 0; i < 4; i++) play.Do("click ProdScene/ItemList/Content/0/Root/Bt_Buy");
			play.Open("PurchaseButton");
			Assert.NotNull(GameObject.Find(Shop + "Managers/AutoProd1Manager/Img_Close"));
			Assert.Equal(0, play.DM.sumSpeed);

			double spent = Spent(play);
			// The manager costs 100 and sets sumSpeed to 2.5.
			play.Do("click " + Shop + "Managers/AutoProd0Manager");
			Assert.Equal("100.0お金で自動化", GameObject.Find("ItemPopup/Explain1").GetComponent<TextMesh>().text);
			play.Do("click ItemPopup/Bt_Buy");
			Assert.Equal(100, Spent(play) - spent, 6);
			Assert.Equal(1, play.DM.autoprodAuto["AutoProd0"]);
			Assert.Equal(2.5, play.DM.sumSpeed, 6);

			play.Do("click " + Shop + "Items/AutoProd0UP1");
			play.Do("click ItemPopup/Bt_Buy");
			// The tune-up costs 50 more (150 in all), marks its item bought (0) and sets speed 2,
			// doubling sumSpeed to 5.
			Assert.Equal(150, Spent(play) - spent, 6);
			Assert.Equal(2, play.DM.autoprodSpeed["AutoProd0"]);
			Assert.Equal(0, play.DM.itemStatus["AutoProd0UP1"]);
			Assert.Equal(5, play.DM.sumSpeed, 6);

			play.Do("tap CommonScene/Footer/ProdButton");
			Assert.Equal("ProdScene", SceneCreator.Instance.nowScene.name);
			double made = play.DM.sumprod, touches = play.DM.touch;
			// Four seconds at that speed must add at least 10 to sumprod with no taps.
			play.Do("wait 4");
			Assert.True(play.DM.sumprod >= made + 10);
			Assert.Equal(touches, play.DM.touch);
		}
	}

	[Fact]
	public void TooLittleGPLeavesTheItemUnbought()
	{
		using (var play = new Play(false, "Explained0=true", "prod=50").ToMain()) {
			play.Open("PurchaseButton");
			play.Do("click " + Shop + "Managers/AutoProd0Manager");
			// 50 GP is below the 100 price, so GP and the manager stay as they were.
			play.Do("click ItemPopup/Bt_Buy");
			Assert.Equal(50, play.DM.Prod);
			Assert.Equal(0, play.DM.autoprodAuto["AutoProd0"]);
			play.Do("click ItemPopup/Bt_Cancel");
			Assert.Null(GameObject.Find("ItemPopup"));
			Assert.Null(FilterManager.Instance.filter);
		}
	}

	// Chips come the player's way: the shop's free-chips button, a reward video (10 chips).
	[Fact]
	public void ChipBoostSetsBoostAndMultiplierAndIsRefusedWithoutChips()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			play.Open("PurchaseButton");
			play.Do("click " + Shop + "Coin/Bt_Free");
			play.Do("click FreePopup/Free2");
			play.Do("dialog yes");
			play.Do("wait 3");
			play.Do("click FreePopup/Bt_Close");
			// One free video gives the 10 chips that the boost costs.
			Assert.Equal(10, play.Host.Server.Chips(User.uid));

			play.Do("click " + Shop + "Bt_Boost");
			play.Do("click BoostPopup/Bt_Boost_1");
			play.Do("wait 1");
			Assert.Null(GameObject.Find("BoostPopup"));
			// The boost sets a timer that reads 590 to 600 a second later and a multiplier of 2,
			// and takes all 10 chips on the server and the client.
			Assert.InRange(play.DM.boost, 590, 600);
			Assert.Equal(2, play.DM.boostX);
			Assert.Equal(0, play.Host.Server.Chips(User.uid));
			Assert.Equal(0, User.chip);
			Assert.StartsWith("ブースト中!", GameObject.Find("CommonScene/Header/BoostTimer").GetComponent<TextMesh>().text);

			double boost = play.DM.boost;
			// With 0 chips the second try is refused: only one point=-10 request is ever sent, and
			// the boost keeps its value.
			play.Do("click " + Shop + "Bt_Boost");
			play.Do("click BoostPopup/Bt_Boost_1");
			play.Do("wait 1");
			Assert.Single(play.Host.Server.Requests, r => r.Contains("chip_api") && r.Contains("point=-10"));
			Assert.Equal(boost, play.DM.boost);
		}
	}

	[Fact]
	public void StatusShowsDataManagerValuesAndTheCharacterLevel()
	{
		using (var play = new Play(false, "Explained0=true", "prod=2000", "SUMPROD=123456", "MAXPROD=5000", "TOUCH=7", "TOUCH_SUMPROD=40", "FIRSTPROD_TIME=2024/01/02").ToMain()) {
			play.Open("StatusButton");
			// Totals are cut, not rounded: 123456 is 123.4A and 5000 is 5.0A; the view writes the
			// tap count as 7.0 while the board writes 7.
			Assert.Equal("123.4A\n5.0A\n2024/01/02\n40.0\n7.0\n", Play.Text("StatusScene/StatusView/Text_Right"));
			Assert.StartsWith("123.4A\n5.0A\n2024/01/02\n40.0\n7\n", GameObject.Find("StatusScene/StatusBoard").GetComponent<TextMesh>().text);
			Assert.Equal(1, play.DM.charaLevel);

			play.Do("tap StatusScene/chara1");
			Assert.Equal("一人前", GameObject.Find("CommonScene/PopupInit/Popup/Title").GetComponent<TextMesh>().text);
			play.Do("tap CommonScene/PopupInit/Popup/Bt_Close");
			play.Do("tap StatusScene/Achievement/doku1/AchieveButton");
			Assert.Equal("ほこりん", GameObject.Find("CommonScene/PopupInit/Popup/Title").GetComponent<TextMesh>().text);

			play.Do("key escape");
			Assert.Equal("ProdScene", SceneCreator.Instance.nowScene.name);
		}
	}

	// The back key held for several frames goes back once.
	[Fact]
	public void HoldingTheBackKeyGoesBackOnce()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			play.Open("StatusButton");
			// The four presses come with no wait between them, and the log must hold one back-key
			// entry.
			for (int i = 0; i < 4; i++) Player.PressKey(KeyCode.Escape);
			play.Do("wait 0.5");
			Assert.Equal("ProdScene", SceneCreator.Instance.nowScene.name);
			Assert.Single(play.Log, l => l == "Use Back Key");
		}
	}

	// A manager still locked (its parent item, column 8, unbought) opens without its buy button.
	[Fact]
	public void ALockedManagerCannotBeBought()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			// Pointing the parent at the unbought tune-up turns the manager to LOCKING as the shop
			// opens, so its popup offers only Close.
			play.DM.tableItem["AutoProd0Manager"][8] = "AutoProd0UP1";
			play.Open("PurchaseButton");
			Assert.Equal((int)PurchaseView.TABLE_ITEMSTATUS.LOCKING, play.DM.itemStatus["AutoProd0Manager"]);
			play.Do("click " + Shop + "Managers/AutoProd0Manager");
			Assert.Null(GameObject.Find("ItemPopup/Bt_Buy"));
			Assert.NotNull(GameObject.Find("ItemPopup/Bt_Close"));
		}
	}

	// A stage item (type 3) at state 4, drawn closed, turns bought once its producer is owned, with no error.
	[Fact]
	public void AClosedStageItemIsBoughtOnceItsProducerIsOwned()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			play.Do("wait 1");
			// One buy makes the producer owned before the state is forced to 4; a second later it
			// reads 0.
			play.Do("click ProdScene/ItemList/Content/0/Root/Bt_Buy");
			play.DM.itemStatus["AutoProd0UP1"] = 4;
			play.Do("wait 1");
			Assert.Equal(0, play.DM.itemStatus["AutoProd0UP1"]);
			Assert.False(play.Logged("Exception"));
		}
	}

	// The first-earn date and its time take two rows on the right, beside its label and the blank row below it.
	[Fact]
	public void StatusViewValuesLineUpWithTheirLabels()
	{
		using (var play = new Play(false, "Explained0=true", "TOUCH=7", "FIRSTPROD_TIME=2024/01/02 10:20:30").ToMain()) {
			play.Open("StatusButton");
			Assert.Equal("総お金\n最大お金\nはじめてかせいだ日\n\nタップでかせいだお金\nタップ回数\n", Play.Text("StatusScene/StatusView/Text_Left"));
			// Split with a limit of 3 skips the two total lines, leaving the date, the time, the
			// tap GP of 0.0 and the tap count of 7.0.
			Assert.Equal("2024/01/02\n10:20:30\n0.0\n7.0\n", Play.Text("StatusScene/StatusView/Text_Right").Split('\n', 3)[2]);
		}
	}
}
