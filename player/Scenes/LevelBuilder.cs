// _LevelBuilder: _LevelBuilderLogic with its prefabs (the waypoint, the road renderer, the scenery
// items, cpu, bluetooth), the grid, the board (Ground_Board, tagged ground: the ground the cursor
// places on), the cursor with LB_ObjectSelector and its markers, the builder's GUI and an
// orthographic camera looking down.
using UnityEngine;

namespace Player.Scenes
{
	public static class LevelBuilder
	{
		public const int WaypointLayer = 9, MarkerLayer = 10;

		public static void Build()
		{
			var wp = B.Obj("WayPoint", null, null, "waypoint", WaypointLayer);
			B.Look(wp, "wpoint");
			B.Box(wp, new Vector3(2, 2, 2));
			B.Add<Waypoint>(wp);
			var road = B.Obj("Road", null, null, "lb_road");
			B.Add<LineRenderer>(road, r => r.material = B.Mat("roadRenderer"));
			var grid = B.Obj("Grid");
			B.Look(grid, "grid");
			var scenery = Pieces.AllScenery();
			var logic = B.Add<LevelBuilderLogic>(B.Obj("_LevelBuilderLogic"), l =>
			{
				l.wpoint = B.Prefab(wp).transform;
				l.roadRenderer = B.Prefab(road);
				l.grid = grid;
				l.baseRoadMaterial = B.Mat("baseRoadMaterial");
				l.style1_objects = scenery;
				l.style1_images = B.Texs("style1_images", scenery.Length);
				l.style1_images_o = B.Texs("style1_images_o", scenery.Length);
				l.cpu = Pieces.Cpu();
				l.bluetooth = Pieces.Bluetooth();
				l.board = Pieces.Board();
				l.intersectMark = 1 << Pieces.SceneryLayer;
				l.intersectMarkWP = 1 << WaypointLayer;
			});

			var cursor = B.Obj("Cursor");
			var temp = B.Obj("tempWP", cursor.transform, null, null, MarkerLayer);
			temp.transform.localScale = new Vector3(2, 2, 2);
			B.Box(temp);
			B.Add<LB_ObjectSelector>(cursor, s =>
			{
				s.selectionGood = Marker("selectionGood", cursor);
				s.selectionBad = Marker("selectionBad", cursor);
				s.newradius = Marker("newradius", cursor);
				s.tempWP = temp.transform;
				s.intersectMark = 1 << MarkerLayer;
			});
			B.Add<LevelBuilderGUI>(B.Obj("LevelBuilderGUI"), g => g.logic = logic);
			Pieces.TopCamera().orthographicSize = 32;
		}

		static Transform Marker(string name, GameObject cursor)
		{
			var go = B.Obj(name, cursor.transform);
			B.Look(go, name);
			return go.transform;
		}
	}
}
