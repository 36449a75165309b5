/*
 * Drives the main production screen through Play: each test boots from save entries such as
 * prod=12, acts with click, tap, drag and wait commands, and checks DM fields and the texts on
 * screen. Tests that boot twice pass keepData=true the second time, so the second run loads what
 * the first wrote when it quit.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Producing GP on the main screen: producer rows, taps, purchases, managers, boosts, readouts, saving.
public class ProductionTests
{
	const string Row = "ProdScene/ItemList/Content/";

	/// <summary>
	/// Every test waits two seconds on the main screen before it acts.
	/// </summary>
	static Play Boot(bool keepData, params string[] save)
	{
		var play = new Play(keepData, save).ToMain();
		play.Do("wait 2");
		return play;
	}

	[Fact]
	public void TapCycleAddsTheYieldAndABuyTakesTheCost()
	{
		using (var play = Boot(false, "Explained0=true", "prod=12")) {
			// From prod=12 the icon clicks add nothing at once; the yield of 1 lands half a second
			// later, taking GP and its maximum to 13.
			play.Do("click " + Row + "0/Bt_Icon");
			Assert.Equal(12, play.DM.Prod);
			play.Do("click " + Row + "0/Bt_Icon");
			Assert.Equal(1, play.DM.touch);
			play.Do("wait 0.5");
			Assert.Equal(13, play.DM.Prod);
			Assert.Equal(13, play.DM.maxprod);
			Assert.Equal("13お金", Play.Text("CommonScene/Header/HeaderView"));
			Assert.False(play.Logged("[dialog] おめでとう!"));
			// The buy takes AutoProd0 from 1 to 2 and GP from 13 to 1.5, a cost of 11.5; the next
			// cost then reads 13.2.
			play.Do("click " + Row + "0/Root/Bt_Buy");
			Assert.Equal(2, play.DM.autoprodNum["AutoProd0"]);
			Assert.Equal(1.5, play.DM.Prod);
			Assert.Equal("2個", Play.Text(Row + "0/Root/Text_Num"));
			Assert.Equal("-13.2", Play.Text(Row + "0/Root/Bt_Buy/Text_Cost"));
			play.Do("tap ProdScene/TouchProd");
			Assert.Equal(2.5, play.DM.Prod);
			Assert.Equal("+1", GameObject.Find("ProdScene/TouchProd/DamageTemplate").GetComponent<TextMesh>().text);
			// The drag of 400 pixels moves row 2 above the lowest quarter of the screen.
			play.Do("drag 0 400");
			Assert.True(Player.ScreenPointOf(GameObject.Find(Row + "2")).y > Screen.height / 4);
		}
	}

	[Fact]
	public void BuyingIsRefusedWithoutGPAndOpensLockedProducersWithLevelRewards()
	{
		using (var play = Boot(false)) {
			play.Do("dialog yes");
			play.Do("click " + Row + "0/Root/Bt_Buy");
			Assert.Equal(1, play.DM.autoprodNum["AutoProd0"]);
		}
		using (var play = Boot(false, "Explained0=true", "prod=1000")) {
			// Opening row 1 costs 100 (1000 to 900); nine buys of row 0 then reach 10 units and
			// level reward 2, which reads as 20.0 per 2 seconds.
			play.Do("click " + Row + "1/NotOpen/Bt_NotOpen");
			Assert.Equal(0, play.DM.autoprodStatus["AutoProd1"]);
			Assert.Equal(1, play.DM.autoprodNum["AutoProd1"]);
			Assert.Equal(900, play.DM.Prod);
			Assert.Equal("ぞうきん Lv1", Play.Text(Row + "1/Root/Text_Name"));
			for (int i = 0; i < 9; i++) play.Do("click " + Row + "0/Root/Bt_Buy");
			Assert.Equal(10, play.DM.autoprodNum["AutoProd0"]);
			Assert.Equal(2, play.DM.autoprodLvReward["AutoProd0"]);
			Assert.Equal("ほうき Lv2", Play.Text(Row + "0/Root/Text_Name"));
			Assert.Equal("20.0お金 / 2秒", Play.Text(Row + "0/Root/Text_AutoProd"));
		}
	}

	[Fact]
	public void AManagerProducesWithoutTapsAndBoostsMultiplyIt()
	{
		using (var play = Boot(false, "Explained0=true", "Navi1=true", "Navi2=true", "prod=100", "boost=600", "boostX=2")) {
			play.Do("tap CommonScene/Footer/PurchaseButton");
			play.Do("click PurchaseScene/PurchaseView/Scroll/VGroupShop/Managers/AutoProd0Manager");
			play.Do("click ItemPopup/Bt_Buy");
			play.Do("tap CommonScene/Footer/ProdButton");
			Assert.Equal(1, play.DM.autoprodAuto["AutoProd0"]);
			// The manager alone yields about 1 per second, so 10 seconds add 9 to 11 with touch
			// still 0; after the reward video the same span adds 18 to 22.
			double before = play.DM.Prod;
			play.Do("wait 10");
			Assert.InRange(play.DM.Prod - before, 9, 11);
			Assert.Equal(0, play.DM.touch);
			Assert.Equal("1.0/秒", GameObject.Find("CommonScene/Header/SpeedText").GetComponent<TextMesh>().text);
			play.Do("click CommonScene/HomeMenuView/Bt_RewardVideo");
			play.Do("dialog yes");
			play.Do("wait 2");
			before = play.DM.Prod;
			play.Do("wait 10");
			Assert.InRange(play.DM.Prod - before, 18, 22);
			Assert.Equal("2.0/秒", GameObject.Find("CommonScene/Header/SpeedText").GetComponent<TextMesh>().text);
		}
	}

	[Fact]
	public void SaveThenLoadRestoresTheSameState()
	{
		double timer;
		using (var play = Boot(false, "Explained0=true", "prod=100")) {
			play.Do("click " + Row + "1/NotOpen/Bt_NotOpen");
			play.Do("click " + Row + "0/Bt_Icon");
			play.Do("wait 60");
			Assert.Contains("\nprod,1\n", Base64.DecodeToString(File.ReadAllText(Path.Combine(Play.Data, "save_data"))));
			// This tap comes after the file check, yet the reload shows touch 2, so quitting
			// writes state too. The restored timer is 0.1 to 2 seconds lower, and 4 more seconds
			// finish row 1's cycle, adding 10.
			play.Do("click " + Row + "1/Bt_Icon");
			timer = play.DM.autoprodTimer["AutoProd1"];
			play.Do("quit");
		}
		using (var play = new Play(true).ToMain()) {
			Assert.Equal(1, play.DM.Prod);
			Assert.Equal(2, play.DM.touch);
			Assert.Equal(0, play.DM.autoprodStatus["AutoProd1"]);
			Assert.Equal(1, play.DM.autoprodNum["AutoProd1"]);
			Assert.InRange(play.DM.autoprodTimer["AutoProd1"], timer - 2, timer - 0.1);
			play.Do("wait 4");
			Assert.Equal(11, play.DM.Prod);
		}
	}

	// The end value is tableSomething EndDialog column 3 (1000000); GP must pass it.
	[Fact]
	public void TheEndingDialogShowsOnceWhenGPPassesTheEndValue()
	{
		// Boot 0 goes from 1000000 to 1000002, past the end value, and logs the dialog once; boot
		// 1 reloads that save, reaches 1000004 and must not log it again.
		for (int boot = 0; boot < 2; boot++) {
			using (var play = boot == 0 ? Boot(false, "Explained0=true", "prod=1000000") : Boot(true)) {
				play.Do("click " + Row + "0/Bt_Icon");
				play.Do("wait 2");
				play.Do("click " + Row + "0/Bt_Icon");
				play.Do("wait 2");
				Assert.Equal(1000002 + boot * 2, play.DM.Prod);
				Assert.Equal(1 - boot, play.Log.FindAll(l => l.Contains("[dialog] おめでとう! / お部屋がすっかりきれいになりました。")).Count);
				play.Do("quit");
			}
		}
	}
}
