/*
 * Plays a licensed classic game on the first level with one Gunner tower and the first wave sent.
 * It then checks two things: that saving and continuing restores the wave, money, score, tower
 * upgrade and a spike held in _EnemySaveList, and that game over stores the best score and wave in
 * PlayerPrefs. It also checks that one name is refused when saving the score while another is
 * listed first on the _Scores scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EndGameTests
	{
		/// <summary>
		/// Looked up on each use, because continuing a saved game builds a new _GameLogic and an
		/// old reference would read stale values.
		/// </summary>
		static GameLogic Game { get { return GameObject.Find("_GameLogic").GetComponent<GameLogic>(); } }

		/// <summary>Licensed: a classic game of the first level on easy, a Gunner placed beside the road, the first wave in.</summary>
		static Run Play()
		{
			var run = Run.ToTitle();
			GameManager.Demo = false;
			run.Do("click boxEmpty", "wait 1", "click CLASSIC", "wait 2", "click FirstPlayScreen", "wait 10",
				"click TOWER_BUTTON", "point 24 8", "press", "lift", "wait 0.5", "key space");
			return run;
		}

		[Fact]
		public void ASavedGameContinuesWithItsTowersUpgradesMoneyAndSpikes()
		{
			using (var run = Play())
			{
				var t = GameObject.FindGameObjectsWithTag("tower")[0].transform;
				// Pressing on the tower selects it, and key 2 upgrades it, which gives the
				// damagePointer of 1 checked below.
				run.Do("point " + t.position.x + " " + t.position.z, "press", "lift", "key 2", "wait 0.2");
				var g = Game;
				// a spike as the bomber drops it, kept in _EnemySaveList
				var spike = (Transform)Object.Instantiate(g.enemySpike, new Vector3(-10, 0, -5), Quaternion.identity);
				spike.parent = GameObject.Find("_EnemySaveList").transform;
				spike.GetComponent<EnemyLogic>().myHealth = 77;
				// The wave, money, score and damagePointer are taken before saving and compared
				// one by one after the saved game is continued.
				var kept = new[] { g.waveNum, g.money, g.score, t.GetComponent<TowerLogic>().damagePointer };
				Assert.True(kept[0] > 0 && kept[3] == 1);

				Assert.Contains("W A N T  T O  Q U I T ?", run.Do("key escape", "wait 0.2"));
				// After one save the button is shown disabled.
				Assert.Contains("Save Game State\" (disabled)", run.Do("click Save Game State", "wait 0.1"));
				Assert.True(File.Exists(Path.Combine(run.Data, "SaveGame_0_0.txt")));
				Assert.Contains("SAVED GAME AVAILABLE", run.Do("click EXIT TO MAIN MENU", "wait 2"));
				Assert.Contains("Continue Saved Game", run.Do("click boxEmpty", "wait 1"));
				// Opening the mode screen for a new game must not delete the save, as the next
				// assertion checks.
				Assert.Contains("Choose Game Mode", run.Do("click Start New Game", "wait 1"));
				Assert.True(File.Exists(Path.Combine(run.Data, "SaveGame_0_0.txt")));

				run.Do("click BACK TO MENU", "wait 1", "click boxEmpty", "wait 1", "click Continue Saved Game", "wait 2", "wait 1");
				// Read again after continuing, because the game logic is rebuilt.
				g = Game;
				Assert.Equal(kept[0], g.waveNum);
				Assert.Equal(kept[1], g.money);
				Assert.Equal(kept[2], g.score);
				var towers = GameObject.FindGameObjectsWithTag("tower");
				Assert.Single(towers);
				Assert.Equal("Tower_Gunner", towers[0].name);
				Assert.Equal(t.position.x, towers[0].transform.position.x, 3);
				Assert.Equal(1, towers[0].GetComponent<TowerLogic>().damagePointer);
				var spikes = GameObject.Find("_EnemySaveList").transform;
				Assert.Equal(1, spikes.childCount);
				Assert.Equal(77, spikes.GetChild(0).GetComponent<EnemyLogic>().myHealth);
			}
		}

		[Fact]
		public void GameOverKeepsTheBestScoreAndARefusedNameIsNotPostedButAGoodOneIsListed()
		{
			using (var run = Play())
			{
				// With a single tower, 200 seconds lets enemies through until the game ends, with
				// 10 of them having succeeded.
				var over = run.Do("wait 200");
				var g = Game;
				Assert.Contains("G A M E  O V E R !", over);
				Assert.Contains("Label \"" + g.score + "\"", over);
				Assert.Contains("Label \"$" + g.money + "\"", over);
				Assert.True(g.score > 0 && g.enemiesSucceded == 10);
				Assert.Equal(new[] { g.score, g.waveNum }, new[] { PlayerPrefs.GetInt("score_0"), PlayerPrefs.GetInt("wave_0") });

				// The refused name leaves the entry screen up, still offering Save Score & Exit,
				// so nothing is posted.
				Assert.Contains("Save Score & Exit", run.Do("type 12 Big Fart", "click Save Score", "wait 1"));
				var listed = run.Do("type 12 Tester", "click Save Score", "wait 2");
				Assert.Equal("_Scores", UnityEngine.Engine.SceneName);
				Assert.Contains("Label \"    1 Tester        Loop ", listed);
				// Only one row names the Loop level, which means the refused name was not posted,
				// and that row ends with the score.
				Assert.EndsWith(" " + g.score + "\"", listed.Split('\n').Single(l => l.Contains(" Loop ")));
				Assert.Contains("BEST SCORE: " + g.score + " AT WAVE: " + g.waveNum, run.Do("click MAIN MENU", "wait 2"));
			}
		}
	}
}
