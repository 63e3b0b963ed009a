/*
 * Drives real games through the player harness to check how each enemy kind moves, fights, takes
 * damage and pays, and how game modes and difficulty change money, spawns and score. Play writes
 * the static GameManager.Demo and gameDifficulty before clicking through the title, so they are in
 * place when the mode starts the game. Only then swaps the spawner's prefabs, Place adds a Gunner
 * from the tower bar, and Until advances game time in half-second steps until a condition holds.
 * The harness runs tests one at a time, since all of them share static game state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EnemyTests
	{
		/// <summary>From the title's mode chooser into a game, past the first-play screen and the countdown.
		/// Any mode but classic, or a difficulty, is licensed: the test lifts the demo itself.</summary>
		static Run Play(string mode, int difficulty = 0, bool demo = false)
		{
			var run = Run.ToTitle();
			// && binds tighter than ||, so the demo is on when asked for or for classic at
			// difficulty 0. Play("CLASSIC", 2) turns the demo off, and Play("CLASSIC", 2, true)
			// turns it on.
			GameManager.Demo = demo || mode == "CLASSIC" && difficulty == 0;
			GameManager.gameDifficulty = difficulty;
			run.Do("click boxEmpty", "wait 1", "click " + mode, "wait 3", "click FirstPlay", "wait 4.5");
			return run;
		}

		/// <summary>The spawner brings only this kind (the index it rolls is then of no account).</summary>
		static void Only(int kind)
		{
			var g = GameLogic.instance;
			// Every slot gets the chosen prefab, so whichever index the spawner picks yields that
			// kind. kind must be a valid index into the array as it was before the swap.
			g.enemyObjects = Enumerable.Repeat(g.enemyObjects[kind], 9).ToArray();
		}

		/// <summary>A Gunner placed from the tower bar at a board point.</summary>
		static TowerLogic Place(Run run, float x, float z)
		{
			// The button is clicked only when no new item is already held, so back-to-back calls
			// do not click it again.
			if (!GameLogic.instance.myNewItem) run.Do("click TOWER_BUTTON");
			run.Do("point " + x + " " + z, "press", "lift", "wait 0.1");
			// Answers the last entry of towerList, which is the new Gunner only if the press and
			// lift actually placed one.
			return ((tower)GameLogic.towerList[GameLogic.towerList.Count - 1]).tLogic;
		}

		/// <summary>
		/// Gives up to seconds * 2 waits of half a second, then checks once more and answers that
		/// result. With the default, that is 180 waits, or 90 seconds of game time.
		/// </summary>
		static bool Until(Run run, Func<bool> done, int seconds = 90)
		{
			for (int i = 0; i < seconds * 2 && !done(); i++) run.Do("wait 0.5");
			return done();
		}

		/// <summary>
		/// Where(e =&gt; e) uses Unity's bool conversion, which drops entries whose logic component
		/// is missing or destroyed. Each read builds a fresh snapshot of the live list.
		/// </summary>
		static EnemyLogic[] Enemies { get { return GameLogic.enemyList.Cast<enemy>().Select(e => e.eLogic).Where(e => e).ToArray(); } }

		/// <summary>
		/// Each row gives the kind, what a 10-point hit from a Gunner takes off its health, and the
		/// score for a kill in the demo at difficulty 0.
		/// </summary>
		[Theory]
		[InlineData(0, 10, 10)]
		[InlineData(1, 10, 10)]
		[InlineData(2, 8, 20)]
		[InlineData(3, 6, 30)]
		[InlineData(4, 5, 40)]
		[InlineData(5, 8, 25)]
		[InlineData(6, 9, 50)]
		[InlineData(7, 0, 75)]
		[InlineData(8, 10, 250)]
		public void EachKindFollowsTheCircuitTakesItsShareOfAGunnersHitShootsTowersAndAKillPaysItsValue(int kind, int gunnerHit, int score)
		{
			using (var run = Play("CLASSIC"))
			{
				var g = GameLogic.instance;
				Only(kind);
				// The Gunner prefab's start health is lowered to 20 so that armed kinds can
				// destroy the placed tower within the wait.
				g.GameGUI.towerObjects[0].GetComponent<TowerLogic>()._starthealth = 20;
				var tower = Place(run, 0, -16);
				// Waiting for more than one enemy leaves a second one for the damage checks below.
				Assert.True(Until(run, () => Enemies.Length > 1));
				var e = Enemies[0];
				var from = e.transform.position;
				run.Do("wait 4");
				// Moving more than 10 units in 4 seconds shows the enemy is travelling along the
				// circuit.
				Assert.True(Vector3.Distance(from, e.transform.position) > 10);
				if (e.myTurret && kind != 5)
				{
					// Either condition ends the wait: the tower destroyed, or its health at zero
					// or below.
					Assert.True(Until(run, () => !tower || tower._health <= 0));
					// The mortar's blast freezes the tower, and a frozen tower outlives its health.
					if (kind == 6) Assert.True(tower.freezeAmount > 0);
					else
					{
						// A destroyed tower leaves one scorch mark and no towers counted.
						Assert.Equal(1, GameObject.Find("_ScorchElements").transform.childCount);
						Assert.Equal(0, g.numTowers);
					}
				}
				else Assert.True(tower);
				Assert.DoesNotContain("Failed to call", run.Log);

				// It must be at full health and not invincible, so the health drop below is
				// exactly the hit. For example, kind 3 loses 6 of the 10.
				e = Enemies.First(n => !n.invincible && n.myHealth == n.myStartHealth);
				int health = e.myHealth;
				// The check runs right after starting the coroutine, so the damage has to land
				// before its first yield.
				e.StartCoroutine(e.ApplyDamage(10, g.GameGUI.towerObjects[0].GetComponent<TowerLogic>()));
				Assert.Equal(health - gunnerHit, e.myHealth);
				int money = g.money, points = g.score;
				e.StartCoroutine(e.ApplyDamage(100000, null));
				Assert.Equal(money + e._myValue, g.money);
				Assert.Equal(points + score, g.score);
				run.Do("wait 0.1");
				// == null uses Unity's equality, which is true once the killed enemy has been
				// destroyed.
				Assert.True(e == null);
			}
		}

		[Fact]
		public void AShooterDropsATowerItHasPassed()
		{
			using (var run = Play("CLASSIC"))
			{
				Only(2);
				var tower = Place(run, 0, -16);
				tower._health = 100000; tower._rate = 1000;	// it neither falls nor fires
				EnemyLogic e = null;
				// The assignment inside the lambda keeps the enemy that locked onto the tower for
				// the checks that follow.
				Assert.True(Until(run, () => (e = Enemies.FirstOrDefault(n => n.myTarget == tower.transform)) != null));
				// Waits until the turret is more than 2 units beyond its radius from the tower.
				Assert.True(Until(run, () => Vector3.Distance(e.myTurret.position, tower.transform.position) > e._radius + 2));
				// The target has to stay cleared on each of four single frames, not just once.
				for (int i = 0; i < 4; i++) { run.Host.Frames(1); Assert.False(e.myTarget); }
			}
		}

		[Theory]
		[InlineData(0)]
		[InlineData(2)]
		public void RadarsLaunchBombersThatDropLightningSpikesWhichStrikeTowers(int difficulty)
		{
			using (var run = Play("CLASSIC", difficulty))
			{
				var g = GameLogic.instance;
				Only(5);
				// Looks for a spike at or below a height of -0.5 and within 30 units of the
				// board's centre.
				Func<EnemyLogic> spike = () => Enemies.Where(e => e._name == "Enemy Lightning Spike" && e.transform.position.y <= -0.5f && e.transform.position.magnitude < 30).FirstOrDefault();
				Assert.True(Until(run, () => spike() != null));
				var bomber = GameObject.FindGameObjectWithTag("bomber").GetComponent<EnemyBomberLogic>();
				var at = spike().transform.position;
				// Moves the point 4 units toward the centre so the tower lands next to the spike.
				at -= at.normalized * 4;
				g.money = 100;
				var tower = Place(run, at.x, at.z);
				// The spike must strike within 10 seconds, bringing the tower's health below 100.
				Assert.True(Until(run, () => tower._health < 100, 10));
				Assert.NotNull(GameObject.Find("Enemy Lightning Spike's lightning"));

				int money = g.money, points = g.score;
				// The bomber's ApplyDamage is called directly, not run as a coroutine like the
				// enemies' ApplyDamage.
				bomber.ApplyDamage(100000, null);
				Assert.Equal(money + bomber.myValue, g.money);
				Assert.Equal(10, bomber.myValue);
				// A bomber kill scores 1000 at difficulty 0 and 4000 at difficulty 2.
				Assert.Equal(points + (difficulty == 2 ? 4000 : 1000), g.score);
			}
		}

		/// <summary>
		/// Each row gives the mode button clicked, the gameType it sets and the starting money.
		/// </summary>
		[Theory]
		[InlineData("CLASSIC", 0, 34)]
		[InlineData("MONEY", 1, 10000)]
		[InlineData("Unlimited", 5, 1000000000)]
		public void KillsPayButNotWithLimitedMoneyAndTowersAreFreeWithUnlimitedMoney(string mode, int type, int start)
		{
			using (var run = Play(mode))
			{
				var g = GameLogic.instance;
				Assert.Equal(type, GameManager.gameType);
				Assert.Equal(start, g.money);
				Only(0);
				Place(run, 0, -16);
				// A Gunner costs 10, except in type 5, where placing it leaves the money
				// unchanged.
				int left = type == 5 ? start : start - 10;
				Assert.Equal(left, g.money);
				Assert.True(Until(run, () => g.enemiesDestroyed > 0));
				// Money is capped at a million on every payment, but not in unlimited money.
				Assert.Equal(type == 1 ? left : left + g.enemiesDestroyed, g.money);
				Assert.Equal(type == 0, GameObject.Find("money(Clone)") != null);
				Assert.Equal(type == 5, run.Do("screen").Contains("\"Unlimited\""));
			}
		}

		[Fact]
		public void LimitedTowersStopsPlacingAtSix()
		{
			using (var run = Play("TOWERS"))
			{
				var g = GameLogic.instance;
				g.money = 1000;
				// The six towers stand 6 units apart along z = -14, at x = -15, -9, -3, 3, 9 and
				// 15.
				for (int i = 0; i < 6; i++) Place(run, -15 + 6 * i, -14);
				run.Do("wait 0.5");
				Assert.Equal(6, g.numTowers);
				Assert.True(g.selDisabled);
				Assert.Null(g.myNewItem);
			}
		}

		[Fact]
		public void TheTickingClockRunsDownFromFifteenMinutesToGameOver()
		{
			using (var run = Play("ticking"))
			{
				var g = GameLogic.instance;
				// Allows up to five seconds already used from a 900-second clock.
				Assert.InRange(g.gameTime, 895, 900);
				Assert.Contains("\"014:5", run.Do("wait 2"));
				// Setting the clock to one second lets the 1.1-second wait run it out.
				g.gameTime = 1;
				run.Do("wait 1.1");
				Assert.True(g.gameOver);
			}
		}

		[Fact]
		public void JustShootersSpawnsNoScoutsOrTrucks()
		{
			using (var run = Play("Shooters"))
			{
				Assert.True(Until(run, () => Enemies.Length >= 6));
				// Every enemy must carry a turret and have an enemyNum below 4.
				Assert.All(Enemies, e => Assert.True(e.myTurret && e.enemyNum < 4));
			}
		}

		/// <summary>
		/// Each row gives the difficulty asked for, the demo flag, then the starting money and the
		/// increases to armour and speed it should set.
		/// </summary>
		[Theory]
		[InlineData(0, false, 34, 0.025f, 0.03f)]
		[InlineData(1, false, 34, 0.025f, 0.04f)]
		[InlineData(2, false, 26, 0.03f, 0.05f)]
		[InlineData(2, true, 34, 0.025f, 0.03f)]
		public void DifficultySetsMoneyPowerUpsArmourSpeedAndScore(int difficulty, bool demo, int money, float armour, float speed)
		{
			using (var run = Play("CLASSIC", difficulty, demo))
			{
				var g = GameLogic.instance;
				// In the demo, gameDifficulty has to read 0 whatever was asked, so the expected
				// values use the effective difficulty.
				int d = demo ? 0 : difficulty;
				Assert.Equal(d, GameManager.gameDifficulty);
				Assert.Equal(money, g.money);
				Assert.Equal(d < 2 ? 1 : 0, g.powerUPlist["pMoney"]);
				Assert.Equal(d < 2, GameManager.opt_passthrough_towers);
				Assert.True(Until(run, () => Enemies.Any(n => !n.invincible)));
				Assert.Equal(1 + armour, g.enemyArmourMultiplier, 4);
				// Armour and speed are given as increases over bases of 1 and 4. At difficulty 2,
				// for example, the expected speed is 4.05.
				Assert.Equal(4 + speed, GameObject.Find("EnemyFollow - 1:9").GetComponent<EnemyMoveLogic>().mySpeed, 4);
				var e = Enemies.First(n => !n.invincible);
				int points = g.score;
				e.StartCoroutine(e.ApplyDamageFromFighter(100000));
				// A kill's 10 points are multiplied by 1, 2 or 4 by difficulty, so difficulty 2
				// adds 40.
				Assert.Equal(points + 10 * new[] { 1, 2, 4 }[d], g.score);
			}
		}
	}
}
