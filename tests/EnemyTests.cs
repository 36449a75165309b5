/*
 * Boots sessions with money saved and drives the enemy that comes to Main: its arrival, its
 * attacks, being tapped away or escaping, and what DataManager logs for each case. The tests read
 * EnemyManager's current enemy (obj, isAppear), find its objects by their paths under
 * CommonScene/EnemyManager, and call a private EnemyTemplate method by reflection. One test sets
 * the static Global.isTwoParamater; Play puts the game's statics back before each boot, so the
 * change does not carry into the next test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	static TextMesh Mesh(string path) { return GameObject.Find(path).GetComponent<TextMesh>(); }

	[Fact]
	public void AnEnemyAppearsAttacksIsTappedAwayAndShowsInTheLog()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			var em = EnemyManager.Instance;
			var mark = GameObject.Find("CommonScene/Header/EnemyMark").GetComponent<Renderer>();
			// No enemy comes in the first 50 s and the header mark stays off; one comes by 65 s.
			play.Do("wait 50");
			Assert.Null(em.obj);
			Assert.False(mark.enabled);
			play.Until(() => em.isAppear, 15);
			string name = em.obj.name;
			Assert.Contains(name, play.DM.tableEnemy.Keys);
			Assert.True(mark.enabled);
			// 4 s later it has attacked: its damage popup shows a negative amount, with full red.
			play.Do("wait 4");
			var popup = Mesh("CommonScene/EnemyManager/" + name + "/DamageTemplate");
			Assert.StartsWith("-", popup.text);
			Assert.Equal(1f, popup.color.r);

			// A tap defeats it: it is removed and the mark goes off, and log slot 0 holds its
			// name, the status 倒した and the money it took; the break counts in enemyBreakOnApp, not
			// in enemyDestroy.
			play.Do("tap CommonScene/EnemyManager/" + name);
			Assert.False(em.isAppear);
			Assert.Null(GameObject.Find("CommonScene/EnemyManager/" + name));
			Assert.False(mark.enabled);
			Assert.Equal(name, play.DM.enemyNameLog[0]);
			Assert.Equal("倒した", play.DM.enemyStatusLog[0]);
			Assert.True(play.DM.enemyDestroyLog[0] > 0);
			Assert.Equal(1, play.DM.enemyEncount);
			Assert.Equal(1, play.DM.enemyBreakOnApp);
			Assert.Equal(0, play.DM.enemyDestroy);

			play.Open("StatusButton");
			// The first log row reads "-", then that amount with group separators (1234 gives
			// "-1,234"), then お金; the second row is empty, since only one enemy came.
			Assert.Equal("-" + play.DM.enemyDestroyLog[0].ToString("N0") + "お金", Mesh("StatusScene/EnemyLog/EnemyLogButton0/LogMes").text);
			Assert.Equal("", Mesh("StatusScene/EnemyLog/EnemyLogButton1/LogMes").text);
			play.Do("tap StatusScene/EnemyLog/EnemyLogButton0");
			// Tapping the row opens a popup titled with column 2 of the enemy's table row.
			Assert.Equal(play.DM.TableEnemyAt(name)[2], Mesh("CommonScene/PopupInit/Popup/Title").text);
		}
	}

	[Fact]
	public void TheTutorialEnemyComesAtStepSixAndTheTimedOneNeedsProd100()
	{
		// At tutorial step 5, no enemy comes.
		using (var play = new Play(false, "Explained5=true").ToMain()) {
			play.Do("wait 3");
			Assert.False(EnemyManager.Instance.isAppear);
		}
		// At step 6 the tutorial's doku1 comes within 5 s, with its Explain18 object, and 40 s
		// later it is still there, with nothing logged.
		using (var play = new Play(false, "Explained6=true").ToMain()) {
			var em = EnemyManager.Instance;
			play.Until(() => em.isAppear, 5);
			Assert.Equal("doku1", em.obj.name);
			Assert.NotNull(GameObject.Find("CommonScene/EnemyManager/doku1/Explain18"));
			play.Do("wait 40");
			Assert.True(em.isAppear);
			Assert.Null(play.DM.enemyNameLog[0]);
		}
		using (var play = new Play(false, "Explained0=true").ToMain()) {
			// Without saved money, no enemy comes in 70 s; with doku1's column 5 set to 0 and 100
			// added, doku2 comes within 1 s.
			play.Do("wait 70");
			Assert.False(EnemyManager.Instance.isAppear);
			play.DM.tableEnemy["doku1"][5] = "0";
			play.DM.SetAddProd(100);
			play.Do("wait 1");
			Assert.Equal("doku2", EnemyManager.Instance.obj.name);
		}
	}

	[Fact]
	public void AnEscapeIsLoggedAndNotCountedAsABreak()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			var em = EnemyManager.Instance;
			play.Until(() => em.isAppear, 70);
			string name = em.obj.name;
			// Left alone, the enemy is gone within 31 s and logged as 逃げた with 0 damage; this
			// counts as no break, sound effect 5 is not played, and no other enemy comes in the
			// next 50 s.
			play.Do("wait 31");
			Assert.False(em.isAppear);
			Assert.Equal(name, play.DM.enemyNameLog[0]);
			Assert.Equal("逃げた", play.DM.enemyStatusLog[0]);
			Assert.Equal(0, play.DM.enemyDamageLog[0]);
			Assert.Equal(0, play.DM.enemyBreakOnApp);
			Assert.False(play.Logged("[sound] SE 5"));
			play.Do("wait 50");
			Assert.False(em.isAppear);
		}
	}

	// A weapon defeats only an enemy weak to it (column 8), and uses one of the stock.
	[Fact]
	public void AWeaponDefeatsOnlyAnEnemyWeakToIt()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			// With column 8 set to Touch for every row, the enemy that comes is not weak to broom1
			// until weakWeapon is set.
			foreach (var row in play.DM.tableEnemy.Values) row[8] = "Touch";
			var em = EnemyManager.Instance;
			play.Until(() => em.isAppear, 70);
			var enemy = em.obj.GetComponent<EnemyTemplate>();
			// CheckWeakWeapon is private and called by its name; renaming it breaks this test.
			var check = typeof(EnemyTemplate).GetMethod("CheckWeakWeapon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			play.DM.WeaponNum["broom1"] = 1;
			// Not weak: the check gives false, the enemy stays and the stock stays at 1. Once
			// weak: true, the enemy is gone and the stock drops from 1 to 0.
			Assert.False((bool)check.Invoke(enemy, new object[] { "broom1" }));
			Assert.True(em.isAppear);
			Assert.Equal(1, play.DM.WeaponNum["broom1"]);
			enemy.weakWeapon = new[] { "broom1" };
			Assert.True((bool)check.Invoke(enemy, new object[] { "broom1" }));
			Assert.False(em.isAppear);
			Assert.Equal(0, play.DM.WeaponNum["broom1"]);
		}
	}

	[Fact]
	public void InTwoParameterModeAttacksTakeEnergyAndZeroRestarts()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			Global.isTwoParamater = true;
			// With every enemy's column 7 set to "150 5", energy is at 50 4 s after an enemy
			// comes; within 4 s more, tensei reaches 2, energy is back at 100 and Prod is 0.
			foreach (var row in play.DM.tableEnemy.Values) row[7] = "150 5";
			var em = EnemyManager.Instance;
			play.Until(() => em.isAppear, 70);
			play.Do("wait 4");
			Assert.Equal(50f, play.DM.energy, 3);
			play.Until(() => play.DM.tensei == 2, 4);
			Assert.Equal(100f, play.DM.energy);
			Assert.Equal(0, play.DM.Prod);
			play.Do("tap CommonScene/EnemyManager/" + em.obj.name);
			// The tap then logs a damage of 100.
			Assert.Equal(100f, play.DM.enemyDamageLog[0], 3);
		}
	}

	// Each story, begun with an enemy on screen, leaves Main with one manager of each kind; the enemy goes with CommonScene.
	[Fact]
	public void AfterEachStoryMainHasOneSetOfManagersAndItsEnemiesAreTappedAway()
	{
		using (var play = new Play(false, "Explained0=true", "prod=1000").ToMain()) {
			// Two stories, each begun while an enemy is on screen, are skipped back to Main.
			for (int story = 0; story < 2; story++) {
				play.Until(() => EnemyManager.Instance.isAppear, 70);
				StoryManager.Instance.ChangeStoryScene(2);
				play.Do("wait 5");
				Assert.Equal("Story", Application.loadedLevelName);
				play.Do("tap StoryManager/skipButton(Clone)");
				play.Until(() => GameObject.Find("CommonScene/EnemyManager") != null);
			}
			// After both, there is one EnemyManager, one StoryManager and one AutoSave, and the
			// manager is the one under CommonScene.
			Assert.Single(Object.FindObjectsOfType<EnemyManager>());
			Assert.Single(Object.FindObjectsOfType<StoryManager>());
			Assert.Single(Object.FindObjectsOfType<AutoSave>());
			var em = EnemyManager.Instance;
			Assert.Same(GameObject.Find("CommonScene/EnemyManager"), em.gameObject);
			play.Until(() => em.isAppear, 70);
			play.Do("tap CommonScene/EnemyManager/" + em.obj.name);
			Assert.False(em.isAppear);
			// Only this tap is logged and slot 1 stays null: the enemies on screen when the
			// stories began left no entry, and no exception reached the log.
			Assert.Equal(new[] { "倒した", null }, play.DM.enemyStatusLog.Take(2));
			Assert.Equal(1, play.DM.enemyBreakOnApp);
			Assert.False(play.Logged("Exception"));
		}
	}
}
