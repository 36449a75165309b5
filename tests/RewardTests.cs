using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using VelriNex;
using Xunit;

// Reward videos (home boost, free chips), their daily limit and the offer walls, played through the Host.
public class RewardTests
{
	const string Shop = "PurchaseScene/PurchaseView/Scroll/VGroupShop/";

	static void OpenFree(Play play)
	{
		play.Do("tap CommonScene/Footer/PurchaseButton");
		play.Do("wait 1");
		play.Do("click " + Shop + "Coin/Bt_Free");
	}

	static bool Banner(string line) { return line == "[ad] admob banner" || line == "[ad] adstir banner adstir_banner"; }

	// The per-video counts AppAnalyticsManager sent (its "data": Base64 of a JSON object).
	static int Counted(Play play, string key)
	{
		return play.Host.Server.Requests.Where(r => r.Contains("gameinfo_analytics")).Sum(r => {
			string json = Encoding.UTF8.GetString(Convert.FromBase64String(r.Split("data=")[1].Split('&')[0]));
			var d = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
			return d.ContainsKey(key) ? Convert.ToInt32(d[key]) : 0;
		});
	}

	[Fact]
	public void HomeVideoBoostsProductionForItsTimeOnly()
	{
		using (var play = new Play(false, "Explained0=true", "Navi1=true", "Navi2=true", "prod=1000").ToMain()) {
			play.Do("tap CommonScene/Footer/PurchaseButton");
			play.Do("click " + Shop + "Managers/AutoProd0Manager");
			play.Do("click ItemPopup/Bt_Buy");
			play.Do("tap CommonScene/Footer/ProdButton");
			play.Do("wait 1");
			double speed = play.DM.sumSpeed;
			Assert.True(speed > 0);

			play.Do("click CommonScene/HomeMenuView/Bt_RewardVideo");
			Assert.True(play.Logged("[dialog]  / 動画を見て5分間生産量2倍にしますか?"));
			play.Do("dialog yes");
			play.Until(() => play.Logged("[ad] admob reward video completed"), 3);
			Assert.Equal(2 * speed, play.DM.sumSpeed, 6);
			Assert.StartsWith("00:04:5", Play.Text("CommonScene/HomeMenuView/Bt_RewardVideo/Text_Boosting"));
			Assert.Equal(0, play.Host.Server.Chips(User.uid));
			Assert.Equal("Ad stub-fb-native-pr…", Play.Text("CommonScene/HomeMenuView/AdProd/Text_Title"));

			// The open menu holds the countdown; a second video is refused while the boost runs.
			play.Do("click CommonScene/HomeMenuView/Bt_Open");
			float left = App.rewardVideoBoostTime;
			play.Do("wait 5");
			Assert.Equal(left, App.rewardVideoBoostTime);
			play.Do("click CommonScene/HomeMenuView/Bt_Close");
			play.Do("click CommonScene/HomeMenuView/Bt_RewardVideo");
			Assert.False(DialogManager.instance.pending);

			play.Do("wait 300");
			Assert.Equal(speed, play.DM.sumSpeed, 6);
			Assert.False(GameObject.Find("CommonScene/HomeMenuView/Bt_RewardVideo/Text_Boosting").GetComponent<Text>().enabled);
			Assert.Equal(1, Counted(play, "admob_video"));
		}
	}

	// Each free video adds its 10 chips on the server; the 11th is refused with the limit message.
	[Fact]
	public void FreeVideoAddsChipsUntilTheLimitRefuses()
	{
		using (var play = new Play(false, "Explained0=true", "Navi1=true").ToMain()) {
			OpenFree(play);
			for (int i = 1; i <= 11; i++) {
				play.Do("click FreePopup/Free2");
				play.Do("dialog yes");
				play.Do("wait 2");
				play.Until(() => play.Host.Server.Chips(User.uid) == System.Math.Min(i, 10) * 10, 10);
			}
			Assert.Equal(10, play.Log.Count(l => l == "[ad] admob reward video completed"));
			Assert.True(play.Logged("[dialog]  / 動画は今日はもう見られません。"));
			Assert.Equal(100, User.chip);

			// An hour away (the recovery interval) lifts it.
			play.Do("pause");
			play.Do("wait 3600");
			play.Do("resume");
			play.Do("click FreePopup/Free2");
			play.Do("dialog yes");
			play.Do("wait 2");
			play.Until(() => play.Host.Server.Chips(User.uid) == 110, 10);
		}
	}

	// Noah's and Audience Network's videos reward through their own callbacks; AdStir's gives nothing back to the game.
	[Fact]
	public void NoahAndFacebookVideosRewardAndAdstirOnlyPlays()
	{
		using (var play = new Play(false, "Explained0=true", "Navi1=true").ToMain()) {
			Play.Config("wall_order,noah_video|facebook_video|adstir\nnoah_appkey,app\nnoah_video_zone_ids,zone");
			OpenFree(play);
			play.Do("click FreePopup/Free1");
			play.Do("wait 2");
			Assert.True(play.Logged("[ad] noah reward video zone"));
			play.Until(() => play.Host.Server.Chips(User.uid) == 10, 10);
			play.Do("click FreePopup/Free2");
			play.Do("wait 2");
			Assert.True(play.Logged("[ad] audience network rewarded video stub-fb-reward"));
			play.Until(() => play.Host.Server.Chips(User.uid) == 20, 10);
			play.Do("click FreePopup/Free3");
			play.Do("wait 2");
			Assert.True(play.Logged("[ad] adstir reward video 0"));
			Assert.Equal(20, play.Host.Server.Chips(User.uid));
			play.Do("pause");
			play.Do("resume");
			play.Until(() => Counted(play, "noah_video") == 1, 10);
			Assert.Equal(1, Counted(play, "facebook_video"));
		}
	}

	// The CA wall opens the signed page from the free popup and its back button claims through the chip API (the
	// wall under the producers: ShareTests).
	[Fact]
	public void CAWallOpensFromTheFreePopupAndClaims()
	{
		using (var play = new Play(false, "Explained0=true", "Navi1=true").ToMain()) {
			OpenFree(play);
			play.Do("click FreePopup/Free1");
			string user = IDManager.instance.userID;
			string hash = string.Concat(SHA1.HashData(Encoding.UTF8.GetBytes(user + "stub-ca-key")).Select(b => b.ToString("x2")));
			Assert.True(play.Logged("[webview] https://server.example/car/wall.php?media=1&user=" + user + "&hash=" + hash));
			int claims = play.Sent("chip_api");
			play.Do("click CARewardManager/Obj_BackApp");
			Assert.Null(GameObject.Find("CAReward_Wall_WebView"));
			play.Until(() => play.Sent("chip_api") == claims + 1, 10);
			Assert.Equal(1, PlayerPrefs.GetInt("car"));
		}
	}

	// The wall under the producers hides the banners while it is open; its back button brings them back.
	[Fact]
	public void CAWallsBackButtonBringsTheBannersBack()
	{
		using (var play = new Play(false, "Explained0=true", "prod=999").ToMain()) {
			play.Do("wait 2");
			play.Do("tap ProdScene/Attraction/Wall");
			play.Do("tap WallPopup/Pattern3/bt_wall_1");
			play.Do("wait 1");
			Assert.NotNull(GameObject.Find("CAReward_Wall_WebView"));
			int banners = play.Log.Count(Banner);
			play.Do("click CARewardManager/Obj_BackApp");
			play.Do("wait 31");
			Assert.True(play.Log.Count(Banner) > banners);
		}
	}
}
