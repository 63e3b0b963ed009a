// _Title: the title menu (MenuGUI with its click sound and blank art) and the level preview
// (MenuLogic with the road pieces, cpu, bluetooth, scenery, preview parents, board and camera).
using UnityEngine;

namespace Player.Scenes
{
	public static class Title
	{
		public static void Build()
		{
			var menu = B.Obj("MenuGUI");
			B.Add<AudioSource>(menu, a => a.clip = B.Clip("click", 0.2f));
			B.Add<MenuGUI>(menu, m =>
			{
				m.menu_background = B.Tex("menu_background");
				m.menu_background_glow = B.Tex("menu_background_glow");
				m.main_logo = B.Tex("main_logo");
				m.helpPages = B.Texs("helpPages", 3);
				m.rating = B.Texs("rating", 6);
			});
			var camera = Pieces.TopCamera();
			var board = Pieces.Board();
			B.Add<MenuLogic>(B.Obj("MenuLogic"), l =>
			{
				l.Gravel_Road_Straight = Pieces.RoadStraight();
				l.Gravel_Road_Circle = Pieces.RoadCircle();
				l.style1_objects = Pieces.AllScenery();
				l.cpu = Pieces.Cpu();
				l.bluetooth = Pieces.Bluetooth();
				l.mapE = B.Prefab(Pieces.Parent("mapE", false).gameObject).transform;
				l.roadE = B.Prefab(Pieces.Parent("roadE", true).gameObject).transform;
				l.myCamera = camera;
				l.board = board;
			});
		}
	}
}
