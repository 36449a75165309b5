using System.IO;
using System.Text;
using UnityEngine;
using VelriNex;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootsToMainWithProdSceneAndTables()
	{
		using (var play = new Play().ToMain()) {
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.Equal("ProdScene", SceneCreator.Instance.nowScene.name);
			Assert.True(play.DM.isLoadedAll);
			Assert.Contains("AutoProd0", play.DM.tableProd.Keys);
			Assert.True(Directory.Exists(Path.Combine(Play.Data, "Img")));
			Assert.NotNull(GameObject.Find("CommonScene/Header"));
		}
	}

	[Fact]
	public void RestartsOnTheFolderItLeft()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			Assert.True(ExplainManager.Instance.isExplained[5]);
			play.Do("quit");
		}
		using (var play = new Play(true).ToMain()) {
			Assert.True(ExplainManager.Instance.isExplained[5]);
			Assert.Equal("ProdScene", SceneCreator.Instance.nowScene.name);
		}
	}

	// Switching to the scene already shown leaves no loading indicator behind.
	[Fact]
	public void SwitchingToTheCurrentSceneHidesTheIndicator()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			SceneCreator.Instance.CreateDirectories("ProdScene", 1);
			Assert.False(Indicator.instance.isUse);
		}
	}

	// A scene left with mode 2 is destroyed, and a later switch to it builds it anew.
	[Fact]
	public void SceneLeftWithModeTwoIsBuiltAgain()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			var sc = SceneCreator.Instance;
			sc.CreateDirectories("StatusScene", 1);
			sc.CreateDirectories("ProdScene", 1);
			sc.CreateDirectories("StatusScene", 1);
			sc.CreateDirectories("ProdScene", 2);
			play.Do("wait 0.1");
			sc.CreateDirectories("StatusScene", 1);
			Assert.NotNull(GameObject.Find("StatusScene/StatusView"));
		}
	}

	// A prefab two folders below its scene in the hierarchy list is loaded from its full path.
	[Fact]
	public void PrefabsNestedTwoFoldersDeepAreBuilt()
	{
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			string resources = Player.ResourcesPath, dir = Path.Combine(Play.Data, "res");
			Directory.CreateDirectory(Path.Combine(dir, "Deep", "A", "B"));
			File.WriteAllText(Path.Combine(dir, "Deep", "A", "B", "Leaf.prefab"), "Leaf : Transform\n");
			Player.ResourcesPath = dir;
			try {
				SceneCreator.Instance.dirList = new TextAsset(Encoding.UTF8.GetBytes("Deep/A\nDeep/A/B\nDeep/A/B/Leaf.prefab"));
				SceneCreator.Instance.CreateDirectories("Deep", 1);
			} finally {
				Player.ResourcesPath = resources;
			}
			Assert.NotNull(GameObject.Find("Deep/A/B/Leaf"));
		}
	}

	// The title tap goes to the frontmost collider by world z, also when one behind sits under a parent at another depth.
	[Fact]
	public void TitleTapPicksTheFrontmostObject()
	{
		using (var play = new Play()) {
			play.Until(() => GameObject.Find("Bt_Bg") != null && GameObject.Find("TitleView").GetComponent<TitleView>().uiImage_Tap.enabled);
			var card = new GameObject("Card");
			card.transform.parent = new GameObject("Back").transform;
			card.transform.parent.position = new Vector3(0, 0, 5);
			card.transform.localPosition = new Vector3(0, 0, -3);
			card.AddComponent<BoxCollider2D>().size = new Vector2(6.4f, 11.36f);
			play.Do("tap Bt_Bg");
			play.Until(() => Application.loadedLevelName != "Title", 5);
		}
	}

	// The first ShowIndicator makes the Indicator view, which stays shown until HideIndicator.
	[Fact]
	public void NewIndicatorStaysShown()
	{
		using (var play = new Play().ToMain()) {
			Indicator.instance = null;
			FilterManager.Instance.ShowIndicator(10);
			play.Do("wait 1");
			Assert.All(Indicator.instance.gameObject.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		}
	}

	// A failed download leaves the next one to be carried out; a chip action with nothing to send leaves the queue going.
	[Fact]
	public void ServerGoesOnAfterAFailedDownloadAndATicketUse()
	{
		using (var play = new Play()) {
			ServerManager sm = ServerManager.instance;
			play.Until(() => sm.isServerInited);
			sm.Download(Server.APP_ROOT + "/missing.txt", "missing.txt", "txt", 5f);
			play.Until(() => sm.status == 0, 5);
			play.Do("dialog yes");
			sm.Download(Server.APP_ROOT + "/conf.txt", "conf.txt", "txt", 5f);
			play.Until(() => sm.status == 0, 5);
			Assert.True(File.Exists(Path.Combine(Play.Data, "conf.txt")));
			bool done = false;
			sm.ChipAPI("use_ticket", 0, null);
			sm.ChipAPI("addchip", 5, res => done = res);
			play.Until(() => done, 5);
		}
	}
}
