using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// The titles of the tutorial's dialogs shown, in order (other dialogs, e.g. the review prompt, may come between).
	static string[] Dialogs(Play play)
	{
		var titles = play.DM.tableSomething.Where(r => r.Key.StartsWith("Explain")).Select(r => r.Value[1]).ToList();
		return play.Log.Where(l => l.StartsWith("[dialog] ")).Select(l => l.Substring(9).Split(" / ")[0]).Where(titles.Contains).ToArray();
	}

	// A new player taps and answers the dialogs until the shop opens; the steps are saved, and a restart repeats none.
	[Fact]
	public void NewPlayerIsLedToTheShopAndTheStepsAreSaved()
	{
		using (var play = new Play().ToMain()) {
			play.Until(() => DialogManager.instance.pending);
			play.Do("dialog yes");
			play.Do("click ItemList/Content/0/Bt_Icon");
			play.Do("dialog yes");
			play.Do("dialog yes");
			for (int i = 0; i < 12; i++) {
				play.Do("click ItemList/Content/0/Bt_Icon");
				play.Do("wait 2.2");
			}
			play.Do("click ItemList/Content/0/Root/Bt_Buy");
			for (int i = 0; i < 5; i++) play.Do("dialog yes");
			Assert.NotNull(GameObject.Find("ExplainManager/Explain14"));
			Assert.True(play.DM.Prod < 100);
			play.Do("tap CommonScene/Footer/PurchaseButton");
			Assert.NotNull(GameObject.Find("PurchaseScene"));
			Assert.True(play.DM.Prod >= 100);
			Assert.Equal(new[] { "ようこそ", "タップ", "待ってね", "ふえたね", "気をつけて", "ほこりん", "ショップ", "マネージャー" }, Dialogs(play));
			play.Do("dialog yes");
			Assert.NotNull(GameObject.Find("ExplainManager/Explain15"));
			play.Do("quit");
		}
		using (var play = new Play(true).ToMain()) {
			play.Do("wait 3");
			Assert.Empty(Dialogs(play));
			Assert.Equal("true", Memorizer.GetString("Explained15"));
			Assert.Equal("false", Memorizer.GetString("Explained16"));
			Assert.True(ExplainManager.Instance.isExplained[16]);
		}
	}

	// Navi1 turns its pages on each close, opens the shop only after the last one, and is shown only once.
	[Fact]
	public void NaviPopupRunsItsCallbackAfterItsLastPage()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			play.Do("tap CommonScene/Footer/PurchaseButton");
			Assert.Equal("ショップ", GameObject.Find("NaviPopup/Title").GetComponent<TextMesh>().text);
			play.Do("tap NaviPopup/Bt_Close");
			play.Do("tap NaviPopup/Bt_Close");
			Assert.NotNull(GameObject.Find("NaviPopup"));
			Assert.Null(GameObject.Find("PurchaseScene"));
			play.Do("tap NaviPopup/Bt_Close");
			Assert.Null(GameObject.Find("NaviPopup"));
			Assert.NotNull(GameObject.Find("PurchaseScene"));
			Assert.Null(FilterManager.Instance.filter);
			play.Do("tap CommonScene/Footer/ProdButton");
			play.Do("tap CommonScene/Footer/PurchaseButton");
			Assert.Null(GameObject.Find("NaviPopup"));
			Assert.NotNull(GameObject.Find("PurchaseScene"));
			Assert.Equal("true", Memorizer.GetString("Navi1"));
		}
	}

	// The shop's Bt_Navi plays story 2: its text scrolls and follows a drag; the skip button returns to Main with ProdScene.
	[Fact]
	public void StoryPlaysAndReturnsToMainOnSkip()
	{
		using (var play = new Play(false, "Explained0=true", "Navi1=true").ToMain()) {
			play.Do("tap CommonScene/Footer/PurchaseButton");
			play.Do("click Scroll/VGroupShop/Bt_Navi");
			Assert.Equal("Story", Application.loadedLevelName);
			var text = GameObject.Find("StoryManager/Text(Clone)").GetComponent<CommonSetting>();
			float y = text.y;
			play.Do("wait 1");
			Assert.Equal(y - 30, text.y, 2);
			play.Do("drag 0 -200");
			Assert.True(text.y > y - 30);
			play.Do("tap StoryManager/skipButton(Clone)");
			play.Do("wait 1");
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.Equal("ProdScene", SceneCreator.Instance.nowScene.name);
			Assert.Null(GameObject.Find("StoryManager/Text(Clone)"));
			Assert.Null(GameObject.Find("StoryManager/skipButton(Clone)"));
		}
	}
}
