// Placeholder prefabs for playing a level: every tower kind that GameGUI.towerObjects lists, every
// enemy kind that GameLogic.enemyObjects lists, and what they fire, launch and leave behind, with
// the names, tags, layers and masks the scripts test. Art is blank; numbers are plain working values.
using System;
using UnityEngine;

namespace Player.Scenes
{
	public static class Units
	{
		public const int EnemyLayer = 8, TowerLayer = 9, GroundLayer = 10, ProjectileLayer = 11, BomberLayer = 12, FighterLayer = 13, PowerupLayer = 15;
		public static int Mask(params int[] layers) { int m = 0; foreach (var l in layers) m |= 1 << l; return m; }

		/// <summary>The tower kinds in the bar's order: prefab name, kind, cost, range, damage, seconds a shot.</summary>
		public static readonly (string prefab, string name, int cost, float radius, float damage, float rate)[] TowerKinds =
		{
			("Tower_Gunner", "Gunner", 10, 8, 5, 0.5f),
			("Tower_Artillery", "Artillery", 20, 10, 15, 2),
			("Tower_Flame", "Flame Thrower", 25, 6, 100, 2.5f),
			("Tower_Missile", "Missile Launcher", 40, 12, 20, 2),
			("Tower_Laser", "Laser", 50, 10, 150, 2),
			("Tower_Freezer", "Freezer", 30, 7, 0, 3),
			("Tower_Lightning", "Lightning", 60, 8, 100, 2),
			("Tower_Health", "Health", 35, 8, 0, 3),
			("Tower_Radar", "Radar", 100, 10, 0, 8),
			("Tower_AntiFreeze", "Anti Freeze", 30, 8, 0, 2),
			("Tower_Booster", "Booster", 80, 8, 0, 2),
			("Tower_Nuclear", "Nuclear Energy", 70, 8, 0, 3),
		};

		/// <summary>The enemy kinds in GameLogic.enemyObjects' order: name, health, whether it has a turret.</summary>
		public static readonly (string name, int health, bool turret)[] EnemyKinds =
		{
			("Enemy Scout", 15, false), ("Enemy Truck", 25, false), ("Enemy APC", 40, true), ("Enemy Tank", 60, true),
			("Enemy Mech", 80, true), ("Enemy Radar", 50, true), ("Enemy Mortar", 50, true), ("Enemy Laser", 100, true),
			("Enemy Mega Truck", 300, true),
		};

		public static Transform[] Towers()
		{
			var all = new Transform[TowerKinds.Length];
			for (int i = 0; i < all.Length; i++) all[i] = Tower(i);
			return all;
		}

		public static GameObject[] Enemies()
		{
			var all = new GameObject[EnemyKinds.Length];
			for (int i = 0; i < all.Length; i++) all[i] = Enemy(i);
			return all;
		}

		static GameObject Part(string name, Transform parent, Vector3? at = null)
		{
			var go = B.Obj(name, parent, at, null, parent ? parent.gameObject.layer : 0);
			B.Look(go, name);
			return go;
		}

		/// <summary>A blank effect (explosion, muzzle flash): a one-shot burst that removes itself when it dies out.</summary>
		public static Transform Effect(string name)
		{
			var go = Part(name, null);
			Burst(go, 0, 0.5f);
			return B.Prefab(go).transform;
		}

		static void Burst(GameObject go, float speed, float energy, int collidesWith = -1)
		{
			Emitter(go, speed, energy, true, collidesWith).oneShot = true;
			B.Add<ParticleAnimator>(go, a => a.autodestruct = true);
		}

		static ParticleEmitter Emitter(GameObject go, float speed, float energy, bool emit, int collidesWith = -1)
		{
			var e = B.Add<ParticleEmitter>(go, p => { p.emit = emit; p.localVelocity = new Vector3(0, 0, speed); p.maxEnergy = energy; });
			if (collidesWith != -1) B.Add<WorldParticleCollider>(go, w => w.collidesWith = collidesWith);
			return e;
		}

		static Rigidbody Body(GameObject go, bool kinematic = false)
		{
			return B.Add<Rigidbody>(go, r => { r.useGravity = false; r.isKinematic = kinematic; });
		}

		static T Beam<T>(string name, Action<T, LineRenderer> set) where T : Component
		{
			var go = B.Obj(name, null, null, null, ProjectileLayer);
			var lr = B.Add<LineRenderer>(go, l => l.material = B.Mat(name));
			var c = B.Add<T>(go, t => set(t, lr));
			B.Prefab(go);
			return c;
		}

		static Transform Money()
		{
			var go = B.Obj("money");
			B.Add<TextMesh>(go);
			B.Add<Money>(go, m => m.myT = go.transform);
			return B.Prefab(go).transform;
		}

		/// <summary>A moving shot with a small sphere collider and a body without gravity.</summary>
		static GameObject Shot(string name, string tag)
		{
			var go = Part(name, null);
			go.tag = tag;
			go.layer = ProjectileLayer;
			B.Add<SphereCollider>(go, s => s.radius = 0.25f);
			Body(go);
			return go;
		}

		static Transform Projectile(string kind, Transform explosion)
		{
			int enemies = Mask(EnemyLayer);
			switch (kind)
			{
				case "shell":
				{
					var go = Shot("shell", "tprojectile");
					go.GetComponent<SphereCollider>().radius = 0.5f;	// fast and wide enough to meet an enemy that moved on since the shot
					B.Add<ProjectileLogic>(go, p => { p.mySpeed = 40; p.myLifeSpan = 1.5f; p.myExplosion = explosion; });
					return B.Prefab(go).transform;
				}
				case "missile":
				{
					var go = Shot("missile", "tprojectile");
					var exhaust = Emitter(B.Obj("exhaust", go.transform), 0, 0.5f, false);
					B.Add<MissileLogic>(go, m => { m.mySpeed = 5; m.myLifeSpan = 4; m.myExplosion = explosion; m.myExhaust = exhaust; m.myRB = go.rigidbody; m.myT = go.transform; });
					return B.Prefab(go).transform;
				}
				case "flame":
				{
					var go = B.Obj("flame", null, null, null, ProjectileLayer);
					Emitter(go, 6, 1, true, enemies);	// reaches 6, the Flame Thrower's range
					var anim = B.Add<ParticleAnimator>(go);
					B.Add<FlameLogic>(go, f => { f.myParticles = anim; f.myAudio = B.Clip("flame"); });
					return B.Prefab(go).transform;
				}
				case "freeze":
				{
					var go = B.Obj("freeze", null, null, null, ProjectileLayer);
					Burst(go, 10, 0.7f, enemies);	// reaches 7, the Freezer's range
					B.Add<FreezeLogic>(go, f => f.myAudio = B.Clip("freeze"));
					return B.Prefab(go).transform;
				}
				case "laser": return Beam<LaserLogic>("laser", (l, lr) => { l.lr = lr; l.myLifeSpan = 1; l.myAudio = B.Clip("laser"); }).transform;
				case "lightning": return Beam<LightningLogic>("lightning", (l, lr) => { l.lr = lr; l.myLifeSpan = 0.5f; l.myAudio = B.Clip("lightning"); }).transform;
				case "health": return Beam<HealthLogic>("health", (h, lr) => { h.lr = lr; h.myLifeSpan = 1; }).transform;
				case "antifreeze": return Beam<AntiFreezeLogic>("antifreeze", (h, lr) => { h.lr = lr; h.myLifeSpan = 1; }).transform;
				case "booster": return Beam<BoosterLogic>("booster", (h, lr) => { h.lr = lr; }).transform;
				case "nuclear": return Beam<NuclearLogic>("nuclear", (h, lr) => { h.lr = lr; h.myLifeSpan = 1; }).transform;
			}
			return null;
		}

		/// <summary>The Radar's fighter: flies at height 8, guns at three points, hunts enemies.</summary>
		static Transform Fighter()
		{
			var go = Part("Fighter", null);
			go.tag = "fighter";
			go.layer = FighterLayer;
			B.Box(go, new Vector3(0.5f, 0.3f, 0.5f));
			Body(go);
			B.Add<AudioSource>(go, a => a.playOnAwake = false);
			var guns = new Transform[3];
			for (int i = 0; i < 3; i++) guns[i] = B.Obj("shootFrom" + i, go.transform, new Vector3(i - 1, 0, 0.5f)).transform;
			var bullet = Beam<FighterBulletLogicNew>("fighterBullet", (f, lr) => f.lr = lr).transform;
			B.Add<FighterLogic>(go, f =>
			{
				f.shootFrom = guns; f.targetMask = Mask(EnemyLayer); f.myProjectile = bullet;
				f.myMBlast = Effect("fighterBlast"); f.myExplosion = Effect("fighterExplosion"); f.myShootAudio = B.Clip("fighterShot");
			});
			return B.Prefab(go).transform;
		}

		/// <summary>Tower kind n: a 2-unit box tagged tower on the tower layer, a turret with its shoot
		/// point, range ring, selection and issue markers, health bar, mega ring, smoke and upgrade meshes.</summary>
		public static Transform Tower(int n)
		{
			var k = TowerKinds[n];
			bool support = n == 7 || n > 8;	// Health, Anti Freeze, Booster and Nuclear Energy work on towers
			var go = B.Obj(k.prefab, null, null, "tower", TowerLayer);
			B.Look(go, k.prefab);
			B.Add<MeshFilter>(go);
			B.Box(go, new Vector3(2, 2, 2));
			B.Add<AudioSource>(go, a => { a.playOnAwake = false; a.clip = B.Clip(k.prefab + "_launch"); });
			var turret = Part("turret", go.transform, new Vector3(0, 1, 0));
			B.Add<MeshFilter>(turret);
			var shoot = B.Obj("shootFrom", turret.transform, new Vector3(0, -0.3f, 1), null, TowerLayer);	// at 0.7, where flames and frost reach the enemies
			var light = B.Add<Light>(shoot);
			var radius = Part("radius", go.transform);
			var selection = Part("selection", go.transform);
			var health = Part("healthbar", go.transform, new Vector3(0, 2.5f, 0));
			var issue = Part("issue", go.transform, new Vector3(0, 3, 0));
			var mega = Part("megaRing", go.transform);
			var smoke = Emitter(B.Obj("smoke", go.transform), 0, 1, false);
			var upgrade = B.Obj("upgrade", go.transform);
			var upgradeMesh = B.Add<MeshFilter>(upgrade);
			B.Add<Tower_Upgrade>(go, u => { u.myMeshFilter = upgradeMesh; u.upgrades = new[] { B.Mesh("upgrade1"), B.Mesh("upgrade2"), B.Mesh("upgrade3"), B.Mesh("upgrade4") }; });
			var explosion = Effect("explosion");
			string kind = new[] { null, "shell", "flame", "missile", "laser", "freeze", "lightning", "health", null, "antifreeze", "booster", "nuclear" }[n];
			int[] costs = { 10, 20, 30, 40 };
			var logic = B.Add<TowerLogic>(go, t =>
			{
				t._name = k.name; t._desc = "A " + k.name + " tower."; t._cost = k.cost; t.towerNum = n;
				t._starthealth = 100; t._startradius = k.radius; t._startdamage = k.damage; t._startrate = k.rate; t._rotationSpeed = 20; t._myAngle = 5;
				t._myTurret = turret.transform; t._myTurretRenderer = turret.renderer; t._myShootFrom = shoot.transform;
				t._myProjectile = kind == null ? null : Projectile(kind, explosion);
				if (kind == "lightning") t._myProjectileMega = Projectile(kind, explosion);	// a boosted Lightning fires its mega projectile unchecked
				t.megaRing = mega; t.myHealthBar = health; t.mySelection = selection; t.myIssueIndicator = issue;
				t.radius_object = radius.transform; t.mzBlast = Effect("muzzleBlast"); t.mzLight = light; t.mySmoke = smoke;
				t.myScorch = B.Prefab(Part("scorch", null)).transform; t.myBigExplosion = Effect("bigExplosion"); t.myShootAudio = B.Clip(k.prefab + "_shot");
				t.myFrozenMaterial = B.Mat("frozen"); t.myShieldedMaterial = B.Mat("shielded");
				t.rateCosts = costs; t.rateInc = k.rate / 10;
				t.radiusCosts = n == 8 ? new int[0] : costs; t.radiusInc = 2;
				t.damageCosts = k.damage == 0 ? new int[0] : costs; t.damageInc = (int)Math.Max(1, k.damage / 5);
				t.targetMask = support ? Mask(TowerLayer) : Mask(EnemyLayer);
				t.missileTargetMask = Mask(EnemyLayer, BomberLayer);
				if (n == 8) t.myFighter = Fighter();
			});
			if (n == 10) B.Add<BoosterLightPulse>(B.Obj("pulse", go.transform), p => { B.Add<Light>(p.gameObject); p.myBooster = logic; });
			return B.Prefab(go).transform;
		}

		/// <summary>An enemy: a box tagged enemy on the enemy layer with a body, its health bar, selection
		/// marker and fire; the kinds with a turret aim at towers and fire their own shot.</summary>
		static GameObject Unit(string name, int num, int health, bool turret, bool kinematic)
		{
			var go = B.Obj(name, null, null, "enemy", EnemyLayer);
			B.Look(go, name);
			B.Add<MeshFilter>(go);
			B.Box(go, new Vector3(1, 1.5f, 1.5f));
			Body(go, kinematic);
			B.Add<AudioSource>(go, a => a.playOnAwake = false);
			var bar = Part("healthbar", go.transform, new Vector3(0, 2, 0));
			var selection = Part("selection", go.transform);
			var fire = Emitter(B.Obj("fire", go.transform), 0, 1, false);
			var top = turret ? Part("turret", go.transform) : null;	// level with the towers' feet, so shells fly flat
			var shoot = B.Obj("shootFrom", top ? top.transform : go.transform, new Vector3(0, 0.2f, 0.8f), null, EnemyLayer);
			B.Add<EnemyLogic>(go, e =>
			{
				e._name = name; e._desc = name.Substring(6); e.enemyNum = num; e.myStartHealth = e.myHealth = health;
				e._radius = 8; e._rate = 1; e.targetMask = Mask(TowerLayer);
				e.myHealthBar = bar; e.mySelection = selection; e.myFireEmitter = fire; e.myShootFrom = shoot.transform;
				e.myTurret = top ? top.transform : null; e.myExplosion = Effect("explosion"); e.myMoney = Money(); e.mzBlast = Effect("muzzleBlast");
			});
			return go;
		}

		/// <summary>Enemy kind n of GameLogic.enemyObjects.</summary>
		public static GameObject Enemy(int n)
		{
			var k = EnemyKinds[n];
			var go = Unit(k.name, n, k.health, k.turret, false);
			var e = go.GetComponent<EnemyLogic>();
			var explosion = Effect("explosion");
			int towers = Mask(TowerLayer);
			if (k.name == "Enemy Mech")
			{
				var m = Shot("missileEnemy", "eprojectile");
				var exhaust = Emitter(B.Obj("exhaust", m.transform), 0, 0.5f, false);
				B.Add<MissileLogicEnemy>(m, l => { l.mySpeed = 6; l.myDamage = 10; l.myLifeSpan = 4; l.myRadius = 10; l.myLayerMask = towers; l.myExplosion = explosion; l.myExhaust = exhaust; l.myRB = m.rigidbody; l.myT = m.transform; });
				e.myProjectile = B.Prefab(m).transform;
			}
			else if (k.name == "Enemy Radar") e.myProjectile = Bomber();
			else if (k.name == "Enemy Laser") e.myProjectile = Beam<LaserLogicEnemy>("enemyLaser", (l, lr) => { l.lr = lr; l.myDamage = 2; l.myRadius = 10; l.myLifeSpan = 1; }).transform;
			else if (k.turret)
			{
				var s = Shot(k.name == "Enemy Mortar" ? "mortarShell" : "enemyShell", "eprojectile");
				if (k.name != "Enemy Mortar") s.rigidbody.mass = 0.25f;	// its push of 2 sends it at 8
				B.Add<ProjectileLogicEnemy>(s, p => { p.myDamage = 5; p.myLifeSpan = 3; p.myExplosion = k.name == "Enemy Mortar" ? FreezeBlast() : explosion; });
				e.myProjectile = B.Prefab(s).transform;
			}
			return B.Prefab(go);
		}

		/// <summary>The mortar's blast: grows and freezes the towers it reaches.</summary>
		static Transform FreezeBlast()
		{
			var go = Part("freezeBlast", null);
			go.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			var debris = B.Obj("debris", go.transform);
			Emitter(debris, 0, 1, false);
			B.Add<Expando>(go, x => { x.debris = debris.transform; x.explosionRadius = 1; x.expansionSpeed = 1; x.fadeStartSize = 0.5f; x.freezeMask = Mask(TowerLayer); });
			return B.Prefab(go).transform;
		}

		/// <summary>The lightning spike that the bomber drops (GameLogic.enemySpike): it sinks, then arcs at towers.</summary>
		public static Transform Spike()
		{
			var go = Unit("Enemy Lightning Spike", 9, 30, false, true);
			var e = go.GetComponent<EnemyLogic>();
			e.myProjectile = Beam<LightningLogicEnemy>("enemyLightning", (l, lr) => { l.lr = lr; l.myRadius = 8; l.myLifeSpan = 0.5f; }).transform;
			e.myShootFrom.localPosition = new Vector3(0, 1, 0);	// its tip: on crazy the arc needs a clear line to the tower
			return B.Prefab(go).transform;
		}

		/// <summary>The Radar's bomber: flies at height 11 over the board and drops lightning spikes.</summary>
		public static Transform Bomber()
		{
			var go = Part("Enemy Bomber", null);
			go.tag = "bomber";
			go.layer = BomberLayer;
			B.Box(go, new Vector3(2, 1, 2));
			Body(go);
			B.Add<AudioSource>(go, a => a.playOnAwake = false);
			var drop = B.Obj("dropBombFrom", go.transform, new Vector3(0, -1, 0), null, BomberLayer);
			var bar = Part("healthbar", go.transform, new Vector3(0, 2, 0));
			var fire = Emitter(B.Obj("fire", go.transform), 0, 1, false);
			B.Add<EnemyBomberLogic>(go, b =>
			{
				b.dropBombFrom = drop.transform; b.targetMask = Mask(TowerLayer); b.myProjectile = Spike(); b.myExplosion = Effect("explosion");
				b.myShootAudio = B.Clip("bomb"); b.myHealth = 100; b.myMoney = Money(); b.myHealthBar = bar; b.myFireEmitter = fire;
			});
			return B.Prefab(go).transform;
		}

		/// <summary>The power-up carriers (GameLogic.powerUPlistnames' order): a small box tagged powerup that
		/// flies over the board, with the burst it leaves when shot down and its explosion.</summary>
		public static Transform[] PowerUps()
		{
			var all = new Transform[6];
			var names = new[] { "pFreeze", "pKill", "pMegaUpgrade", "pMoney", "pShield", "pHealth" };
			for (int i = 0; i < all.Length; i++)
			{
				var go = Part(names[i], null);
				go.tag = "powerup";
				go.layer = PowerupLayer;
				B.Box(go, new Vector3(1, 0.4f, 1));
				Body(go, true);
				B.Add<powerUps>(go, p => { p.myParticles = Effect(names[i] + "Particles"); p.myExplosion = Effect("explosion"); });
				all[i] = B.Prefab(go).transform;
			}
			return all;
		}

		/// <summary>A wave's spawner: follower markers walk the lanes and the enemies chase them.</summary>
		public static Transform Spawner()
		{
			var follow = B.Obj("EnemyFollow");
			B.Add<EnemyMoveLogic>(follow, m => m.mySpeed = 4);
			B.Prefab(follow);
			var go = B.Obj("EnemySpawner");
			var zap = Part("spawnZap", go.transform);
			B.Add<AudioSource>(go, a => { a.playOnAwake = false; a.clip = B.Clip("spawn"); });
			B.Add<EnemySpawnLogic>(go, s => { s.enemyFollow = follow; s.spawnZap = zap; });
			return B.Prefab(go).transform;
		}
	}
}
