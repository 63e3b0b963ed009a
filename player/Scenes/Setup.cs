// _Setup: GameManager (kept across scenes) with its music object, GameManagerGUI, and the game's
// built-in levels Level0..Level2 as LevelShell objects.
using UnityEngine;

namespace Player.Scenes
{
	public static class Setup
	{
		/// <summary>The scenery prefab names that the built-in levels place (each scene's scenery prefabs carry them).</summary>
		public static readonly string[] Scenery = { "Capacitor", "Resistor", "Chip" };

		public static void Build()
		{
			var gm = B.Obj("GameManager");
			var music = B.Obj("Music");
			B.Add<AudioSource>(music, a => a.clip = B.Clip("track_menu", 60f));
			B.Add<GameManager>(gm, m =>
			{
				m.mySkin = B.Skin("mySkin");
				m.customerok = true;
				m.demo_startup = B.Tex("demo_startup");
				m.whiteloaderbar = B.Tex("whiteloaderbar");
				m.menuMAPrt = new RenderTexture { name = "menuMAPrt" };
				m.audioclip = music.transform;
				m.track_menu = B.Clip("track_menu", 60f);
				m.track_game_slow = B.Clip("track_game_slow", 60f);
				m.track_game_fast = B.Clip("track_game_fast", 60f);
			});
			B.Add<GameManagerGUI>(B.Obj("GameManagerGUI"));

			Level(0, "Loop", 0, "-30@-20\n30@-20\n30@20\n-30@20", "0@0@0@Chip\n-10@10@90@Capacitor\n15@-5@45@Resistor");
			Level(1, "Zig Zag", 1, "-35@-25\n-35@20\n0@-20\n35@20\n35@-25", "-20@0@0@Resistor");
			Level(2, "Long Road", 2, "-35@25\n35@25\n35@0\n-35@0\n-35@-25\n35@-25", "0@12@0@Capacitor");
		}

		static void Level(int n, string name, int colour, string waypoints, string scenery)
		{
			B.Add<LevelShell>(B.Obj("Level" + n), l =>
			{
				l.lVersion = "1";
				l.lOwner = "Quamelin";
				l.lID = "S3";
				l.lName = name;
				l.lColor = colour;
				l.lUploaded = true;
				l.lZoom = "0";
				l.lWP = waypoints;
				l.lMAP = scenery;
			});
		}
	}
}
