// _Sandbox: playing a level. _GameLogic (GameLogic, GameElementManager, the sprite manager, voice-overs),
// _GameGUI, the selector with its markers, the main camera, the board, the parents the scripts find by
// name, the pov camera, the fighters' launch points, the power-up carriers, and the prefabs GameLogic builds the level from.
using UnityEngine;

namespace Player.Scenes
{
	public static class Sandbox
	{
		public static void Build()
		{
			var logic = B.Obj("_GameLogic");
			var gui = B.Obj("_GameGUI");
			// The sprite manager's material gets a 256x512 texture named healthbars.
			var sm = B.Add<LinkedSpriteManager>(logic, s => { s.material = B.Mat("healthbars"); s.material.mainTexture = new Texture2D(256, 512) { name = "healthbars" }; });
			var vo = B.Add<voiceOvers>(logic, v =>
			{
				v.commencing = B.Clip("commencing"); v.promoted = B.Clip("promoted"); v.danger = B.Clip("danger"); v.gameover = B.Clip("gameover");
				v.retarget = B.Clip("retarget"); v.pDestroyed = B.Clip("pDestroyed"); v.pAvailable = B.Clip("pAvailable");
			});
			var board = Pieces.Board();
			// The board sits on the ground layer, which both selector masks below include, so
			// pointer rays can hit it.
			board.gameObject.layer = Units.GroundLayer;
			var camera = Pieces.TopCamera();
			B.Add<AudioListener>(camera.gameObject);
			var lookat = B.Obj("lookat", null, new Vector3(0, 0, 2000));
			var pov = B.Obj("pov_camera");
			B.Add<Camera>(pov);
			B.Add<pov_camera>(pov);
			B.Obj("_EnemySaveList");
			B.Obj("_ScorchElements");
			foreach (var corner in new[] { new Vector3(-45, 8, 35), new Vector3(45, 8, 35), new Vector3(45, 8, -35), new Vector3(-45, 8, -35) })
			{
				// Four tagged launch points sit 8 units above the board's corners.
				B.Obj("fighterLaunch", null, corner, "fighterLaunch");
				B.Box(B.Obj("launchPad", null, new Vector3(corner.x, 0.5f, corner.z)), new Vector3(4, 1, 4));	// not the board: a bomber arms over it
			}
			var sun = B.Obj("Sun", null, new Vector3(0, 50, 0));
			B.Add<Light>(sun);
			B.Add<shadowController>(sun);

			var towers = Units.Towers();
			var game = B.Add<GameLogic>(logic, g =>
			{
				g.SM = sm; g.gameVO = vo; g.board = board; g.povCamera = pov.transform;
				g.baseRoadMaterial = B.Mat("baseRoadMaterial");
				g.Gravel_Road_Straight = Pieces.RoadStraight(); g.Gravel_Road_Circle = Pieces.RoadCircle();
				g.cpu = Pieces.Cpu(); g.bluetooth = Pieces.Bluetooth(); g.style1_objects = Pieces.AllScenery();
				g.mapElementParent = Pieces.Parent("MapElements", false);
				g.roadElementParent = Pieces.Parent("RoadElements", true);
				g.roadCElementParent = Pieces.Parent("RoadCElements", false);
				g.wayPointDummy = B.Obj("wayPointDummy").transform; g.wayPointArrow = B.Obj("wayPointArrow").transform;
				g.enemySpawner = Units.Spawner(); g.enemyObjects = Units.Enemies(); g.enemySpike = Units.Spike();
				g.nextWaveTime = 5; g.nextEnemyTime = 2;
			});
			B.Add<GameElementManager>(logic, m => { m.GameLogic = game; m.SM = sm; m.lookat_target = lookat.transform; });

			var carriers = B.Obj("_PowerUps");
			// With playOnAwake off, the power-up loop waits until something plays it.
			B.Add<AudioSource>(carriers, a => { a.playOnAwake = false; a.clip = B.Clip("powerupLoop", 2); });
			B.Add<powerUpManager>(carriers, p => { p.GameLogic = game; p.powerUps = Units.PowerUps(); p.powerupSpinner = B.Obj("powerupSpinner").transform; });

			var mover = B.Add<CameraMover>(camera.gameObject, c =>
			{
				c.GameLogic = game; c.crosshair = B.Tex("crosshair");
				c.crosshair_L = B.Tex("crosshair_L"); c.crosshair_R = B.Tex("crosshair_R"); c.crosshair_U = B.Tex("crosshair_U"); c.crosshair_D = B.Tex("crosshair_D");
			});
			var prices = new int[towers.Length];
			// Prices are read by index from TowerKinds, so TowerKinds must list at least as many
			// kinds as Towers() builds, and in the same order.
			for (int i = 0; i < prices.Length; i++) prices[i] = Units.TowerKinds[i].cost;
			B.Add<AudioSource>(gui, a => a.playOnAwake = false);
			// game.GameGUI has to be set here, before the selector below reads it.
			game.GameGUI = B.Add<GameGUI>(gui, g =>
			{
				g.GameLogic = game; g.myCamera = mover; g.SM = sm; g.mySkin = B.Skin("gameSkin");
				g.towerObjects = towers; g.towerPrices = prices;
				g.towerImages = B.Texs("towerImages", towers.Length); g.towerImages_o = B.Texs("towerImages_o", towers.Length);
				g.towerImages128 = B.Texs("towerImages128", towers.Length); g.towerImages128o = B.Texs("towerImages128o", towers.Length);
				g.towerImages128r = B.Texs("towerImages128r", towers.Length);
				g.enemyImages = B.Texs("enemyImages", 10); g.pImages = B.Texs("pImages", 6);
				g.healthImages = B.Texs("healthImages", 10); g.powerImages = B.Texs("powerImages", 5);
				g.wave_graphic = B.Texs("wave_graphic", 11); g.enemy_win = B.Texs("enemy_win", 11);
				// Runs after the texture arrays are filled. Each public Texture2D field gets a
				// blank named after the field, and array fields are left alone.
				foreach (var f in typeof(GameGUI).GetFields())
					if (f.FieldType == typeof(Texture2D)) f.SetValue(g, B.Tex(f.Name));
				g.povTexture = new RenderTexture { name = "povTexture" };
				g.soundClick = B.Clip("soundClick", 0.2f); g.soundChange = B.Clip("soundChange", 0.2f);
				g.soundSelect = B.Clip("soundSelect", 0.2f); g.soundPlace = B.Clip("soundPlace", 0.2f);
			});

			var selector = B.Obj("ObjectSelector");
			// Each marker is a named child of the selector.
			Transform Marker(string name) { var m = B.Obj(name, selector.transform); B.Look(m, name); return m.transform; }
			B.Add<ObjectSelector>(selector, s =>
			{
				s.GameLogic = game; s.GameGUI = game.GameGUI;
				s.placeHolder = Marker("placeHolder"); s.selectionGood = Marker("selectionGood"); s.selectionBad = Marker("selectionBad");
				s.newradius = Marker("newradius"); s.target_good = Marker("target_good"); s.target_bad = Marker("target_bad");
				s.lMask = Units.Mask(Units.TowerLayer, Units.EnemyLayer, Units.GroundLayer, Units.BomberLayer, Units.PowerupLayer);
				// Unlike lMask, this mask also takes layer 0 and the scenery layer.
				s.canSpawnMask = Units.Mask(0, Units.TowerLayer, Units.EnemyLayer, Units.GroundLayer, Pieces.SceneryLayer);
			});
		}
	}
}
