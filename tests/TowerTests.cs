/*
 * Plays level 0 in the sandbox and checks towers and power-ups by driving the pointer through Run
 * commands. Play skips the first-play screen and the countdown and sets money to 10000. Carousel
 * and Bar place a tower through either selection system, Until steps frames at 50 a second until a
 * condition holds, and Aim corrects the pointer for the selector's offset. Tests then read the
 * tower, enemy and GameLogic fields to check shooting, buying, upgrading, healing, retargeting,
 * selling, power-ups and support towers, and many also check the log for exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TowerTests
	{
		/// <summary>Level 0 from the title, past the first-play screen and the countdown, with money to spend.</summary>
		static Run Play(int difficulty = 0)
		{
			var run = Run.ToTitle();
			// Difficulty is set only after Demo is cleared, and levelToPlay is set before _Sandbox
			// loads so the scene starts on level 0.
			if (difficulty > 0) { GameManager.Demo = false; GameManager.gameDifficulty = difficulty; }
			GameManager.levelToPlay = 0;
			Application.LoadLevel("_Sandbox");
			run.Do("wait 1", "click FirstPlayScreen", "wait 5");
			GameLogic.instance.money = 10000;
			return run;
		}

		static TowerLogic Tower(int kind)
		{
			return GameObject.FindGameObjectsWithTag("tower").Select(t => t.GetComponent<TowerLogic>()).Single(t => t.towerNum == kind);
		}

		/// <summary>Tower kind n from the carousel (which shows kind at), placed with the pointer over (x, z).</summary>
		static TowerLogic Carousel(Run run, ref int at, int n, float x, float z)
		{
			// at carries the kind the carousel shows from one call to the next, so it is passed by
			// ref. The loops step next or previous until it equals n; the tower image is then
			// clicked and the tower dropped with a press and lift over (x, z).
			for (; at < n; at++) run.Do("click go to next tower");
			for (; at > n; at--) run.Do("click go to previous tower");
			run.Do("click towerImages128", "point " + x + " " + z, "press", "lift");
			// Tower uses Single, which throws if no tower of this kind is placed or more than one
			// is, so the tests keep to one of each kind.
			return Tower(n);
		}

		/// <summary>Tower kind n dragged from the bottom bar to (x, z).</summary>
		static TowerLogic Bar(Run run, int n, float x, float z)
		{
			// Bar slots lie 50 pixels apart from x 30, so kind 1 is at 80 and kind 7 at 380. The
			// tower is grabbed there and dropped after a second over (x, z).
			run.Do("mouse " + (n * 50 + 30) + " 30", "press", "point " + x + " " + z, "wait 1", "lift");
			return Tower(n);
		}

		/// <summary>Steps frames for up to s seconds until done holds.</summary>
		static bool Until(Run run, float s, Func<bool> done)
		{
			// At 50 frames a second, s seconds is s * 50 steps. done is checked before each step
			// and once more at the end, so a condition that already holds costs no frames.
			for (int i = 0; i < s * 50; i++) { if (done()) return true; run.Host.Frames(1); }
			return done();
		}

		static EnemyLogic[] Enemies() { return GameObject.FindGameObjectsWithTag("enemy").Select(e => e.GetComponent<EnemyLogic>()).ToArray(); }

		[Theory]
		[InlineData(0)] [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)] [InlineData(6)]
		public void AnAttackTowerFromTheCarouselWorksOnTheEnemiesInItsRange(int kind)
		{
			using (var run = Play())
			{
				int at = 0;
				var tower = Carousel(run, ref at, kind, -20, -16);
				// Money falls by exactly the listed cost of the kind placed.
				Assert.Equal(10000 - Player.Scenes.Units.TowerKinds[kind].cost, GameLogic.instance.money);
				int bolts = 0;
				switch (kind)
				{
					case 2:	// flame particles set the enemies they reach burning
						Assert.True(Until(run, 25, () => Enemies().Any(e => e.burnDamage > 0 && e.myFireEmitter.emit)));
						Assert.True(Until(run, 10, () => GameLogic.instance.enemiesDestroyed > 0));
						break;
					case 5:	// freeze particles slow the marker an enemy follows
						Assert.True(Until(run, 25, () => Enemies().Any(e => e.myMoveLogic && e.myMoveLogic.mySpeed < 4)));
						Assert.Equal(0, GameLogic.instance.enemiesDestroyed);
						break;
					case 6:	// lightning arcs at several enemies at once, never more than five
						Func<int> arcs = () => UnityEngine.Object.FindObjectsOfType(typeof(LightningLogic)).Length;
						Assert.True(Until(run, 25, () => arcs() > 1));
						Assert.True(tower._kills > 0);
						tower._rate = 1000;	// held while more than five enemies come, then the whole board in range
						run.Do("key w");
						Assert.True(Until(run, 30, () => Enemies().Length > 5));
						tower._rate = 2; tower._radius = 80;
						// The predicate never holds, so this only samples the highest number of
						// live arcs over one second.
						Until(run, 1, () => { bolts = Math.Max(bolts, arcs()); return false; });
						Assert.InRange(bolts, 4, 5);	// a target that died since the last shot is dropped, not replaced
						break;
					default:	// Gunner, Artillery shells, missiles and the laser beam kill
						Assert.True(Until(run, 25, () => tower._kills > 0));
						break;
				}
				Assert.True(tower._shots > 0);
				Assert.DoesNotContain("exception", run.Log);
			}
		}

		[Fact]
		public void TheCarouselJudgesTheHeldTowerByItsOwnPrice()
		{
			using (var run = Play())
			{
				int at = 0;
				// With $34, the Artillery at $20 leaves 14 and the Gunner at $10 then leaves 4.
				// With 14 again, a second Artillery costing 20 is refused and money stays at 14.
				GameLogic.instance.money = 34;
				Carousel(run, ref at, 1, -20, -16);
				Assert.Equal(14, GameLogic.instance.money);
				Carousel(run, ref at, 0, 0, -17);	// the Gunner's $10, after the Artillery's $20
				Assert.Equal(4, GameLogic.instance.money);
				GameLogic.instance.money = 14;
				Carousel(run, ref at, 1, 10, -17);	// and not the Artillery with the Gunner's price
				Assert.Equal(14, GameLogic.instance.money);
			}
		}

		[Fact]
		public void AfterTheCarouselRunsOutOfMoneyTheBottomBarShowsTheDraggedTowersOwnRange()
		{
			using (var run = Play())
			{
				int at = 0;
				// After $15, the $10 Gunner leaves $5. Money is then restored and the bottom bar's
				// slot at x 80, kind 1, is dragged over the board so its range ring shows.
				GameLogic.instance.money = 15;
				Carousel(run, ref at, 0, -20, -16);	// $5 left: the Gunner leaves the pointer
				GameLogic.instance.money = 10000;
				run.Do("click swap selection system", "wait 1", "mouse 80 30", "press", "point 0 -17", "wait 0.5");
				var selector = (ObjectSelector)UnityEngine.Object.FindObjectOfType(typeof(ObjectSelector));
				// The ring's scale is the radius divided by 5.9, here the Artillery's 10.
				Assert.Equal(10 / 5.9f, selector.newradius.localScale.x, 3);	// the Artillery's radius, not the Gunner's
			}
		}

		[Fact]
		public void ALaserWhoseTargetDiedBeforeItsStartIsGoneAStepLater()
		{
			using (var run = Play())
			{
				int at = 0;
				var tower = Carousel(run, ref at, 4, -20, -16);
				// The beam is given a target destroyed a frame before the beam is made, so the
				// target is already gone when the beam's Start runs. After two frames the beam
				// must have removed itself without logging an exception.
				var target = new GameObject("target").transform;
				UnityEngine.Object.Destroy(target.gameObject);
				run.Host.Frames(1);
				var beam = ((Transform)UnityEngine.Object.Instantiate(tower._myProjectile, tower._myShootFrom.position, tower._myShootFrom.rotation)).GetComponent<LaserLogic>();
				beam.myOwner = tower; beam.myShootFrom = tower._myShootFrom; beam.myTarget = target;
				run.Host.Frames(2);
				Assert.True(beam == null);
				Assert.DoesNotContain("exception", run.Log);
			}
		}

		/// <summary>Points at a world spot so that the selector (which sits off the pointer) lands on it.</summary>
		static void Aim(Run run, Vector3 at)
		{
			run.Do("point " + at.x + " " + at.z);
			// The first point measures the selector's offset from the pointer, and the second
			// moves the pointer back by that offset. This relies on the offset being the same at
			// both spots.
			var d = GameObject.Find("ObjectSelector").transform.position - at;
			run.Do("point " + (at.x - d.x) + " " + (at.z - d.z));
		}

		[Theory]
		[InlineData(0)] [InlineData(1)]
		public void TheTowerWindowUpgradesHealsRetargetsAndSells(int difficulty)
		{
			using (var run = Play(difficulty))
			{
				int at = 0;
				var game = GameLogic.instance;
				var t = Carousel(run, ref at, 0, -20, -16);
				var p = t.transform.position;
				// With the tower image selected, clicking on the placed tower selects it and opens
				// its window instead of placing another.
				var window = run.Do("click towerImages128", "point " + p.x + " " + p.z, "press", "lift", "wait 0.5");
				Assert.Equal(t.transform, game.mySelectedItem);
				Assert.Contains("Value $10", window);
				// The $10 button and keys 3 and 4 buy upgrades costing $40 together. They bring
				// damage to 6, rate to 0.45 and value to 40; above difficulty 0 each takes a
				// second, during which the upgrade mesh shows.
				run.Do("click $10", "key 3", "key 4");
				Assert.Equal(10000 - 10 - 30, game.money);
				if (difficulty > 0)	// timed: each takes a second
				{
					Assert.Contains("\"1 sec\"", run.Do("screen"));
					Assert.Equal(5f, t._damage);
					Assert.Equal("upgrade1", t.GetComponent<Tower_Upgrade>().myMeshFilter.mesh.name);
					run.Do("wait 1.1");
					Assert.Null(t.GetComponent<Tower_Upgrade>().myMeshFilter.mesh);
				}
				Assert.Equal(6f, t._damage);
				Assert.Equal(0.45f, t._rate, 3);
				Assert.Equal(10f, t._radius);
				Assert.Equal(40, t._value);

				Assert.True(Until(run, 15, () => game.waveNum > 0));
				// Healing waits for a wave so waveNum is above 0. At 50 health, 50 is missing,
				// five steps of 10, so on wave 2 key 1 would cost $10.
				t.ApplyDamage(50);
				run.Do("wait 0.1");
				int money = game.money;
				run.Do("key 1");
				Assert.Equal(100, t._health);
				Assert.Equal(money - 5 * game.waveNum, game.money);	// $1 a missing 10 hp a wave

				EnemyLogic enemy = null;
				// An enemy within 7 units of the tower is awaited. Key t enters retargeting, then
				// Aim and a click pick that enemy and end retargeting.
				Assert.True(Until(run, 15, () => (enemy = Enemies().FirstOrDefault(e => Vector3.Distance(e.transform.position, p) < 7)) != null));
				run.Do("key t");
				Assert.True(game.retargeting);
				Aim(run, enemy.transform.position);
				run.Do("press", "lift");
				Assert.False(game.retargeting);
				Assert.Equal(enemy.transform, t._myTarget);

				// icon_minus collapses the tower window and icon_plus restores it; the state is
				// kept in the static tower_property_min.
				run.Do("click icon_minus", "wait 1");
				Assert.True(GameManager.tower_property_min);
				Assert.Contains("icon_plus", run.Do("click icon_plus"));
				Assert.False(GameManager.tower_property_min);

				int value = t._value;
				money = game.money;
				// The first s asks for confirmation and the second sells. The refund is a fifth of
				// _value with integer division, so a value of 40 gives 8, and the tower is
				// destroyed at once.
				Assert.Contains("\"Sure?\"", run.Do("key s"));
				run.Do("key s", "wait 0.1");
				Assert.Equal(money + value / 5, game.money);
				Assert.False(t);
				Assert.Empty(GameObject.FindGameObjectsWithTag("tower"));

				// With the tower gone, clicking an enemy near the middle of the board opens a
				// window with its health and description.
				Assert.True(Until(run, 10, () => (enemy = Enemies().FirstOrDefault(e => Mathf.Abs(e.transform.position.x) < 25)) != null));
				p = enemy.transform.position;
				window = run.Do("point " + p.x + " " + p.z, "press", "lift", "wait 0.1");
				Assert.Contains("\"" + enemy.myHealth + " hp \"", window);
				Assert.Contains(enemy._desc, window);
			}
		}

		[Fact]
		public void ACarrierShotDownGivesAPowerUpAndEachIsUsedFromTheTopPanel()
		{
			using (var run = Play())
			{
				var game = GameLogic.instance;
				int at = 0;
				Carousel(run, ref at, 0, 20, -16);	// a carrier's Start reads the towers placed so far
				// The next wave, started with key w, is therefore 7. The carrier is awaited for up
				// to a second, then for up to 60 until it is past x -25 and above z 8.
				game.waveNum = 6;
				run.Do("key w");	// wave 7 sends a carrier
				powerUps c = null;
				Assert.True(Until(run, 1, () => (c = (powerUps)UnityEngine.Object.FindObjectOfType(typeof(powerUps))) != null));
				run.Do("wait 0.1");
				Assert.True(Until(run, 60, () => c.transform.position.x > -25 && c.transform.position.z > 8));
				string name = c.name;
				// powerUPlist is keyed by the carrier's name, so the count before the kill is kept
				// for comparison.
				int had = Convert.ToInt32(game.powerUPlist[name]);
				var cp = c.transform.position;
				var laser = Carousel(run, ref at, 4, cp.x + 8, cp.z - 6);	// under its path over the top of the board
				var p = laser.transform.position;
				// The laser is selected through its window and retargeted at the carrier with Aim.
				// The carrier must be gone within three seconds, with its power-up count one
				// higher.
				run.Do("click towerImages128", "point " + p.x + " " + p.z, "press", "lift", "key t");
				Aim(run, c.transform.position);
				run.Do("press", "lift");
				Assert.Equal(c.transform, laser._myTarget);
				Assert.True(Until(run, 3, () => !c));
				Assert.Equal(had + 1, Convert.ToInt32(game.powerUPlist[name]));

				var before = Enemies();
				Assert.NotEmpty(before);
				// The power-ups are then used one by one, stepping the panel with next before
				// each. Freeze holds the first enemy still, kill destroys every enemy seen before,
				// and mega upgrade sets damagePointer to 1. Money at wave 7 adds between 70 and
				// 350. Shield absorbs 20 damage taken after 60, leaving 40, and health restores
				// 100.
				run.Do("click use pFreeze", "wait 0.1");
				var e = before[0].transform.position;
				run.Do("wait 1");
				Assert.True(game.enemyFreeze);
				Assert.Equal(e, before[0].transform.position);
				run.Do("click go to next power-up", "click use pKill", "wait 0.5");
				Assert.All(before, x => Assert.False(x));
				run.Do("click go to next power-up", "click use pMegaUpgrade");
				Assert.Equal(1, laser.damagePointer);
				int money = game.money;
				run.Do("click go to next power-up", "click use pMoney");
				Assert.InRange(game.money - money, 10 * 7, 50 * 7);
				laser.ApplyDamage(60);
				run.Do("click go to next power-up", "click use pShield", "wait 0.1");
				laser.ApplyDamage(20);
				Assert.Equal(40, laser._health);
				run.Do("click go to next power-up", "click use pHealth");
				Assert.Equal(100, laser._health);
				// At the end every kind has a count of 0, except the kind won from the carrier,
				// which has 1.
				Assert.True(game.powerUPlistnames.All(n => Convert.ToInt32(game.powerUPlist[n]) == (n == name ? 1 : 0)));
				Assert.DoesNotContain("exception", run.Log);
			}
		}

		[Fact]
		public void WithASinglePowerUpKindTheNextLaunchWaveSendsItAgain()
		{
			using (var run = Play())
			{
				var game = GameLogic.instance;
				var manager = (powerUpManager)UnityEngine.Object.FindObjectOfType(typeof(powerUpManager));
				// The manager is left with a single power-up kind. After the first carrier awards
				// it, a carrier still appears when key w moves waveNum from 13 to 14, and
				// numPowerups stays 1.
				manager.powerUps = new[] { manager.powerUps[0] };
				int at = 0;
				Carousel(run, ref at, 0, 20, -16);	// a carrier's Start reads the towers placed so far
				game.waveNum = 6;
				run.Do("key w", "wait 0.5");
				var c = (powerUps)UnityEngine.Object.FindObjectOfType(typeof(powerUps));
				c.awardPowerup();
				game.waveNum = 13;
				run.Do("wait 0.1", "key w", "wait 0.5");
				Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(powerUps)));
				Assert.Equal(1, manager.numPowerups);
			}
		}

		[Fact]
		public void MissilesGoForABomber()
		{
			using (var run = Play())
			{
				int at = 0;
				var tower = Carousel(run, ref at, 3, 8, -8);
				// The bomber prefab is taken as the projectile of enemyObjects[5]. One is made at
				// height 8 flying along +x, and the missile tower must damage or destroy it within
				// four seconds with it as the target.
				var bomber = GameLogic.instance.enemyObjects[5].GetComponent<EnemyLogic>().myProjectile;
				var b = ((Transform)UnityEngine.Object.Instantiate(bomber, new Vector3(0, 8, -4), Quaternion.LookRotation(Vector3.right))).GetComponent<EnemyBomberLogic>();
				Assert.True(Until(run, 4, () => b.myHealth < 100 || !b));
				Assert.Equal("Enemy Bomber", tower._myTarget.name.Substring(0, 12));
			}
		}

		[Fact]
		public void SupportTowersFromTheBottomBarHealFreeBoostAndEnergise()
		{
			using (var run = Play())
			{
				// swap selection system switches to the bottom bar. The seven towers cost 385
				// together, taken from 10000.
				run.Do("click swap selection system", "wait 1");
				var gunner = Bar(run, 0, -20, -16);
				var health = Bar(run, 7, -24, -10);
				var anti = Bar(run, 9, -16, -10);
				var booster = Bar(run, 10, -20, -6);
				var nuclear = Bar(run, 11, -14, -3);
				var radar = Bar(run, 8, 0, 10);
				var lightning = Bar(run, 6, -26, -4);
				Assert.Equal(10000 - 10 - 35 - 30 - 80 - 70 - 100 - 60, GameLogic.instance.money);

				// Damage and freeze give the nearby Health and Anti Freeze towers something to
				// undo.
				gunner.ApplyDamage(50);
				gunner.freezeAmount = 30;
				Assert.True(Until(run, 3, () => gunner.freezeAmount == 0));	// Anti Freeze
				Assert.True(Until(run, 4, () => gunner._health > 50));	// Health
				Assert.True(Until(run, 20, () => gunner.megaTower && gunner.megaRing.active));	// Booster, once enemies come
				lightning._radius = 80;	// the whole board, where the Booster reaches it
				Assert.True(Until(run, 20, () => lightning.megaTower && lightning._shots > 0));
				int shots = lightning._shots;
				Assert.True(Until(run, 10, () => lightning.megaTower && lightning._shots > shots));	// a boosted Lightning keeps striking
				// Boosting has drawn boostAmount below 100, and it must climb again within four
				// seconds.
				Assert.True(booster.boostAmount < 100);
				int low = booster.boostAmount;
				Assert.True(Until(run, 4, () => booster.boostAmount > low));	// Nuclear Energy
				// Launch points are read first so the first fighter can be matched to one within 2
				// units. Finally, enemies destroyed must exceed the gunner's own kills.
				var launch = GameObject.FindGameObjectsWithTag("fighterLaunch").Select(l => l.transform.position).ToArray();
				GameObject[] fighters = null;	// Radar: fighters from a launch point
				Assert.True(Until(run, 10, () => (fighters = GameObject.FindGameObjectsWithTag("fighter")).Length > 0));
				Assert.Contains(launch, l => Vector3.Distance(l, fighters[0].transform.position) < 2);
				Assert.True(Until(run, 10, () => GameLogic.instance.enemiesDestroyed > gunner._kills));
				Assert.DoesNotContain("exception", run.Log);
			}
		}
	}
}
