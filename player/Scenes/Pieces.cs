// Placeholder prefabs that several scenes share: the road pieces, the cpu, bluetooth, the scenery
// items that the levels name, the preview parents and the board. Art is blank.
using UnityEngine;

namespace Player.Scenes
{
	public static class Pieces
	{
		public const int SceneryLayer = 14;

		public static Transform RoadStraight() { return Piece("Gravel_Road_Straight"); }
		public static Transform RoadCircle() { return Piece("Gravel_Road_Circle"); }

		static Transform Piece(string name)
		{
			var go = B.Obj(name);
			B.Look(go, name);
			return B.Prefab(go).transform;
		}

		/// <summary>The cpu at the circuit's end: a trigger whose name says CPU.</summary>
		public static Transform Cpu()
		{
			var go = B.Obj("CPU");
			B.Look(go, "cpu");
			B.Box(go, new Vector3(4, 2, 4), trigger: true);
			return B.Prefab(go).transform;
		}

		/// <summary>The enemies' entry at the circuit's start, with its two spawn points.</summary>
		public static Transform Bluetooth()
		{
			var go = B.Obj("bluetooth");
			B.Look(go, "bluetooth");
			B.Obj("spawn_1", go.transform, new Vector3(-1, 1, 0));
			B.Obj("spawn_2", go.transform, new Vector3(1, 1, 0));
			return B.Prefab(go).transform;
		}

		/// <summary>A scenery item as the levels name it, with its placement markers and mapElement.</summary>
		public static Transform Scenery(string name)
		{
			var go = B.Obj(name, null, null, "map_element", SceneryLayer);
			B.Look(go, name);
			B.Box(go, new Vector3(4, 2, 4));
			var good = B.Obj("placementGood", go.transform);
			B.Look(good, "placementGood");
			var bad = B.Obj("placementBad", go.transform);
			B.Look(bad, "placementBad");
			B.Add<mapElement>(go, m => m.mySelectionGood = good.transform);
			return B.Prefab(go).transform;
		}

		public static Transform[] AllScenery()
		{
			var all = new Transform[Setup.Scenery.Length];
			for (int i = 0; i < all.Length; i++) all[i] = Scenery(Setup.Scenery[i]);
			return all;
		}

		/// <summary>A parent for the road or scenery copies; the road's parent fits the camera with boundsMaker.</summary>
		public static Transform Parent(string name, bool bounds)
		{
			var go = B.Obj(name);
			if (bounds) B.Add<boundsMaker>(go);
			return go.transform;
		}

		/// <summary>The board under the level, with its three colours.</summary>
		public static GameBoardHelp Board(string name = "Ground_Board")
		{
			var go = B.Obj(name, null, new Vector3(0, -0.5f, 0), "ground");
			go.transform.localScale = new Vector3(100, 1, 80);
			B.Look(go, "boardGreen");
			B.Box(go);
			return B.Add<GameBoardHelp>(go, b => { b.boardGreen = B.Mat("boardGreen"); b.boardBlue = B.Mat("boardBlue"); b.boardRed = B.Mat("boardRed"); });
		}

		/// <summary>An orthographic camera looking straight down, tagged MainCamera.</summary>
		public static Camera TopCamera(string name = "Main Camera")
		{
			var go = B.Obj(name, null, new Vector3(0, 100, 0), "MainCamera");
			go.transform.rotation = Quaternion.Euler(90, 0, 0);
			return B.Add<Camera>(go, c => { c.orthographic = true; c.orthographicSize = 40; });
		}
	}
}
