// _LevelGalleryAll: the thumbnail maker. ImageMaker with the title preview's level pieces, the board
// and a top-down orthographic camera. GameManager is not in this scene: ImageMaker uses only its
// statics. The folder ImageMaker writes to is made here, as it stood on the maker's machine.
using System.IO;
using UnityEngine;

namespace Player.Scenes
{
	public static class GalleryAll
	{
		public const string Folder = "/users/levelbuilder/desktop/level_images/high/";

		public static void Build()
		{
			Directory.CreateDirectory(Folder);
			var board = Pieces.Board();
			var cam = Pieces.TopCamera();
			B.Add<ImageMaker>(B.Obj("ImageMaker"), m =>
			{
				m.Gravel_Road_Straight = Pieces.RoadStraight();
				m.Gravel_Road_Circle = Pieces.RoadCircle();
				m.style1_objects = Pieces.AllScenery();
				m.cpu = Pieces.Cpu();
				m.bluetooth = Pieces.Bluetooth();
				m.roadE = UnityEngine.Engine.MakePrefab(Pieces.Parent("roadElements", true));
				m.mapE = UnityEngine.Engine.MakePrefab(Pieces.Parent("mapElements", true));
				m.myCamera = cam;
				m.board = board;
			});
		}
	}
}
