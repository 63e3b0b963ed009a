/*
 * Plays classic mode on the demo's first level through the whole game loop: the first-play screen
 * and countdown, waves that follow the circuit, placing towers from either interface, the in-game
 * controls, quitting, and licensed speed and promotion. Play clicks the mode and checks that the
 * sandbox scene has loaded. ToCircuit answers how far a point lies from the waypoint path in the
 * ground plane. Each test drives the game through Run.Do commands and reads state back from
 * GameLogic, GameManager and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PlayTests
	{
		/// <summary>The demo boot, then the title's first level in classic mode from the game mode chooser.</summary>
		static Run Play()
		{
			var run = Run.ToTitle();
			run.Do("click boxEmpty", "wait 1", "click CLASSIC", "wait 1");
			Assert.Equal("_Sandbox", UnityEngine.Engine.SceneName);
			return run;
		}

		/// <summary>
		/// Projects the point onto each segment, clamped to its ends, and keeps the smallest
		/// distance. For example, with a at (0,0,0), b at (10,0,0) and p at (5,0,3), t is 0.5 and
		/// the distance is 3. With fewer than two waypoints, it answers float.MaxValue.
		/// </summary>
		static float ToCircuit(Vector3 p)
		{
			var wp = GameLogic.instance.wayPoints;
			float best = float.MaxValue;
			for (int i = 0; i + 1 < wp.Count; i++)
			{
				Vector3 a = (Vector3)wp[i], b = (Vector3)wp[i + 1];
				// Zeroing y measures distance across the ground only, so an enemy's height does
				// not count.
				a.y = b.y = p.y = 0;
				float t = Mathf.Clamp01(Vector3.Dot(p - a, b - a) / (b - a).sqrMagnitude);
				best = System.Math.Min(best, Vector3.Distance(p, a + (b - a) * t));
			}
			return best;
		}

		[Fact]
		public void ALevelIsPlayedFromItsCountdownToGameOver()
		{
			using (var run = Play())
			{
				// The first-play screen waits for a click, and until then the game has not
				// started.
				Assert.Contains("[FirstPlayScreen]", run.Do("wait 2"));
				Assert.False(GameLogic.instance.gameStarted);
				Assert.Contains("\"get ready...\"", run.Do("click FirstPlayScreen", "wait 0.5"));
				// The countdown runs after the click, and the game starts about four seconds
				// later.
				Assert.Contains("\"start in 2\"", run.Do("wait 2"));
				var hud = run.Do("wait 2");
				Assert.True(GameLogic.instance.gameStarted);
				Assert.Contains("[NEXT_WAVE]", hud);
				// The HUD shows the wave button and the starting money of $34, and opt_firstPlay
				// is stored as 0.
				Assert.Contains("\"$34\"", hud);
				Assert.Equal(0, PlayerPrefs.GetInt("opt_firstPlay", 1));

				run.Do("wait 6");	// the first wave comes on its own after nextWaveTime
				Assert.Equal(1, GameLogic.instance.waveNum);
				for (int i = 0; i < 4; i++)
				{
					// Every 8 seconds, every enemy must be within 3 units of the circuit.
					run.Do("wait 8");
					var enemies = GameObject.FindGameObjectsWithTag("enemy");
					Assert.NotEmpty(enemies);
					Assert.All(enemies, e => Assert.True(ToCircuit(e.transform.position) < 3, e.name + " is off the circuit at " + e.transform.position));
				}
				var hit = run.Do("wait 20");
				// By then some enemies, but fewer than ten, have reached the end, and the HUD
				// shows the matching enemy_win count.
				Assert.InRange(GameLogic.instance.enemiesSucceded, 1, 9);
				Assert.Contains("\"enemy_win" + GameLogic.instance.enemiesSucceded + "\"", hit);

				var over = run.Do("wait 60");
				// Ten enemies reaching the end stops the game and clears every enemy from the
				// board.
				Assert.Equal(10, GameLogic.instance.enemiesSucceded);
				Assert.True(GameLogic.instance.gameOver);
				Assert.Contains("G A M E  O V E R !", over);
				Assert.Contains("\"WAVE\"", over);
				Assert.DoesNotContain("Continue Game", over);
				Assert.Empty(GameObject.FindGameObjectsWithTag("enemy"));
				Assert.DoesNotContain("exception", run.Log);
				run.Do("click EXIT TO MAIN MENU", "wait 0.1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
			}
		}

		[Fact]
		public void TheGameEndsWhenTwoEnemiesTakeTheCountPastTenInOneStep()
		{
			using (var run = Play())
			{
				var game = GameLogic.instance;
				run.Do("click FirstPlayScreen", "wait 5", "key w", "wait 10");
				// The collider whose name contains CPU is the circuit's end that the enemies are
				// moved onto.
				var cpu = UnityEngine.Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().First(c => c.name.Contains("CPU")).transform;
				// Starting at 9 and moving two enemies there in one step gives 11, so the game has
				// to end when the count passes ten, not only when it equals ten.
				game.enemiesSucceded = 9;
				foreach (var e in GameObject.FindGameObjectsWithTag("enemy").Take(2)) e.transform.position = cpu.position;
				var over = run.Do("wait 0.1");
				Assert.Equal(11, game.enemiesSucceded);
				Assert.True(game.gameOver);
				Assert.Contains("G A M E  O V E R !", over);
				Assert.DoesNotContain("exception", run.Log);
			}
		}

		[Fact]
		public void AGunnerFromTheTowerBarKillsAndPaysMoneyAndScore()
		{
			using (var run = Play())
			{
				run.Do("click FirstPlayScreen", "wait 5");
				var game = GameLogic.instance;
				Assert.Contains("\"Gunner\"", run.Do("screen"));
				// Placing a Gunner at 0,-17 costs 10, which takes the money from 34 to 24.
				run.Do("click towerImages128", "point 0 -17", "press", "lift");
				var gunner = GameObject.FindGameObjectsWithTag("tower").Single();
				Assert.Equal("Tower_Gunner", gunner.name);
				Assert.Equal(24, game.money);
				Assert.Equal(1, game.numTowers);
				Assert.Contains("\"1/1\"", run.Do("wait 1"));

				run.Do("wait 20");
				var logic = gunner.GetComponent<TowerLogic>();
				Assert.True(logic._kills > 0);
				Assert.True(logic._shots >= 3 * logic._kills);	// 5 a shot against 15 or more
				Assert.Equal(logic._kills, game.enemiesDestroyed);
				Assert.Equal(10 * logic._kills, game.score);
				Assert.Equal(24 + logic._kills, game.money);	// wave 1 pays $1 a kill
				Assert.Contains("\"" + game.score + "\"", run.Do("screen"));

				// a spot on a tower, or past the screen's edge, is refused
				run.Do("click towerImages128", "point 0 -17", "press", "lift", "point 60 0", "press", "lift");
				Assert.Single(GameObject.FindGameObjectsWithTag("tower"));
			}
		}

		[Fact]
		public void TheInterfaceSwitchGivesTheBottomBarToDragTowersFrom()
		{
			using (var run = Play())
			{
				run.Do("click FirstPlayScreen", "wait 5");
				// The interface level is set to 0 first, so the switch is seen storing 1.
				GameManager.interfaceLevel = 0;
				run.Do("click swap selection system", "wait 1");
				Assert.Equal(1, PlayerPrefs.GetInt("interfaceLevel"));
				var bar = run.Do("screen");
				Assert.Contains("\"$10\"", bar);
				Assert.Contains("\"$100\"", bar);
				Assert.Contains("Tower_Bottom_Dragger", bar);
				// Drags from the bottom bar at screen point 30,30 onto the board to place a
				// Gunner, and dragging ends on lift.
				run.Do("mouse 30 30", "press", "point -10 15", "wait 1", "lift");
				Assert.Equal("Tower_Gunner", GameObject.FindGameObjectsWithTag("tower").Single().name);
				Assert.False(GameLogic.instance.dragging);
				run.Do("mouse 180 30", "press", "point 10 15", "wait 1", "lift");	// the Missile Launcher's $40 is more than is left
				Assert.Single(GameObject.FindGameObjectsWithTag("tower"));
				run.Do("click swap selection system");
				Assert.Equal(0, GameManager.interfaceLevel);
			}
		}

		[Fact]
		public void TheGameControlsPauseSpeedZoomWavesSelectionOptionsAndQuit()
		{
			using (var run = Play())
			{
				var game = GameLogic.instance;
				run.Do("click FirstPlayScreen", "wait 5");
				// The button and the w key each start a wave, but a third is refused while two
				// spawners are running.
				run.Do("click NEXT_WAVE");
				Assert.Equal(1, game.waveNum);
				run.Do("key w");
				Assert.Equal(2, game.waveNum);
				run.Do("key w");
				Assert.Equal(2, game.waveNum);	// two spawners at once at most

				// Three presses stop at 2, the demo's top speed.
				run.Do("key ]", "key ]", "key ]");
				Assert.Equal(2f, Time.timeScale);	// the demo's limit
				run.Do("wait 12");	// both waves' spawners run out at double speed, each after its ten enemies
				Assert.Equal(2f, Time.timeScale);	// no drop while the frame rate is good
				Assert.Equal(0, game.numEnemySpawners);
				Assert.Null(GameObject.Find("Spawn_1"));
				// Twenty enemies, from two waves of ten, are all accounted for as live, succeeded
				// or destroyed.
				Assert.Equal(20, GameObject.FindGameObjectsWithTag("enemy").Length + game.enemiesSucceded + game.enemiesDestroyed);
				run.Do("key [");
				Assert.Equal(1f, Time.timeScale);
				// The speed button toggles between 1 and 2.
				run.Do("click change game speed");
				Assert.Equal(2f, Time.timeScale);
				run.Do("click change game speed");
				Assert.Equal(1f, Time.timeScale);

				// gameTime stays fixed while paused and moves again after Continue Game.
				var paused = run.Do("key p");
				Assert.Contains("G A M E  P A U S E D", paused);
				float t = game.gameTime;
				run.Do("wait 2");
				Assert.Equal(t, game.gameTime);
				run.Do("click Continue Game", "wait 1");
				Assert.True(game.gameTime > t);

				// A tap of left ctrl starts zooming, showing the crosshair and narrowing the
				// camera below camBounds.
				run.Do("hold left ctrl", "release left ctrl");
				Assert.True(game.amZooming);
				Assert.Contains("\"crosshair\"", run.Do("wait 1"));
				Assert.True(Camera.main.orthographicSize < GameManager.camBounds);
				run.Do("key left ctrl", "wait 2");
				Assert.False(game.amZooming);

				run.Do("wait 10");
				var enemy = GameObject.FindGameObjectsWithTag("enemy").First();
				var at = enemy.transform.position;
				// Clicking at an enemy's ground position selects it and opens a window with its
				// name, and space clears the selection.
				run.Do("point " + at.x + " " + at.z, "press", "lift");
				Assert.Equal(enemy.transform, game.mySelectedItem);
				Assert.Contains("Window \"" + enemy.GetComponent<EnemyLogic>()._name + "\"", run.Do("wait 0.1"));
				run.Do("key space");
				Assert.Null(game.mySelectedItem);

				var options = run.Do("click top open/close", "wait 1");
				Assert.Contains("\"Music & SFX\"", options);
				// The left arrow stores opt_sound as 2, and play v/o turns voice-over off, which
				// is stored as 0 when the panel is closed.
				run.Do("click D_ARROW_L");
				Assert.Equal(2, PlayerPrefs.GetInt("opt_sound"));
				run.Do("click play v/o");
				Assert.False(GameManager.opt_voiceover);
				run.Do("click top open/close");
				Assert.Equal(0, PlayerPrefs.GetInt("opt_voiceover"));

				// Escape pauses the game behind a quit prompt, and Continue Game clears the pause,
				// game over and wanttoquit.
				var quit = run.Do("key escape");
				Assert.Contains("W A N T  T O  Q U I T ?", quit);
				Assert.True(game.gamePause);
				run.Do("click Continue Game", "wait 1");
				Assert.False(game.gamePause || game.gameOver || GameManager.wanttoquit);
				Assert.DoesNotContain("exception", run.Log);
				run.Do("key escape", "click EXIT TO MAIN MENU", "wait 0.1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
			}
		}

		[Fact]
		public void EscapeBeforeTheCountdownEndsGoesStraightBackToTheTitle()
		{
			using (var run = Play())
			{
				// Escape before the countdown ends goes straight to the title, with time scale
				// back at 1.
				run.Do("key escape", "wait 0.1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
				Assert.Equal(1f, Time.timeScale);
			}
		}

		[Fact]
		public void LicensedSpeedGoesToSixAndAPromotionStopsTheGame()
		{
			using (var run = Play())
			{
				GameManager.Demo = false;
				GameManager.opt_skiprank = true;
				var game = GameLogic.instance;
				run.Do("click FirstPlayScreen", "wait 5");
				// Seven presses stop at 6, the licensed top speed, and five steps back bring it to
				// 1.
				for (int i = 0; i < 7; i++) run.Do("key ]");
				Assert.Equal(6f, Time.timeScale);
				run.Do("key [", "key [", "key [", "key [", "key [");

				// With enemiesDestroyed at 99, scoring one more kill brings up the promotion
				// screen, which halts the game at time scale 0.
				game.enemiesDestroyed = 99;
				game.addScore("Enemy Scout");
				var stage = run.Do("wait 1");
				Assert.Contains("You have been promoted to", stage);
				Assert.Contains("\"Strike Trooper\"", stage);
				Assert.Equal(0f, Time.timeScale);
				// Choosing not to show promotions stores opt_skiprank as 0, and Continue restores
				// time scale 1.
				run.Do("click Dont show in this game", "click Continue");
				Assert.Equal(1f, Time.timeScale);
				Assert.False(game.gameStage);
				Assert.Equal(0, PlayerPrefs.GetInt("opt_skiprank"));
			}
		}
	}
}
