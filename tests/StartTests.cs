using System.IO;
using UnityEngine;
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
}
