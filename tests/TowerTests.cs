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
			for (; at < n; at++) run.Do("click go to next tower");
			for (; at > n; at--) run.Do("click go to previous tower");
			run.Do("click towerImages128", "point " + x + " " + z, "press", "lift");
			return Tower(n);
		}

		/// <summary>Tower kind n dragged from the bottom bar to (x, z).</summary>
		static TowerLogic Bar(Run run, int n, float x, float z)
		{
			run.Do("mouse " + (n * 50 + 30) + " 30", "press", "point " + x + " " + z, "wait 1", "lift");
			return Tower(n);
		}

		/// <summary>Steps frames for up to s seconds until done holds.</summary>
		static bool Until(Run run, float s, Func<bool> done)
		{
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
						Until(run, 25, () => { bolts = Math.Max(bolts, UnityEngine.Object.FindObjectsOfType(typeof(LightningLogic)).Length); return false; });
						Assert.InRange(bolts, 2, 5);
						Assert.True(tower._kills > 0);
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
		public void MissilesGoForABomber()
		{
			using (var run = Play())
			{
				int at = 0;
				var tower = Carousel(run, ref at, 3, 8, -8);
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
				run.Do("click swap selection system", "wait 1");
				var gunner = Bar(run, 0, -20, -16);
				var health = Bar(run, 7, -24, -10);
				var anti = Bar(run, 9, -16, -10);
				var booster = Bar(run, 10, -20, -6);
				var nuclear = Bar(run, 11, -14, -3);
				var radar = Bar(run, 8, 0, 10);
				Assert.Equal(10000 - 10 - 35 - 30 - 80 - 70 - 100, GameLogic.instance.money);

				gunner.ApplyDamage(50);
				gunner.freezeAmount = 30;
				Assert.True(Until(run, 3, () => gunner.freezeAmount == 0));	// Anti Freeze
				Assert.True(Until(run, 4, () => gunner._health > 50));	// Health
				Assert.True(Until(run, 20, () => gunner.megaTower && gunner.megaRing.active));	// Booster, once enemies come
				Assert.True(booster.boostAmount < 100);
				int low = booster.boostAmount;
				Assert.True(Until(run, 4, () => booster.boostAmount > low));	// Nuclear Energy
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
