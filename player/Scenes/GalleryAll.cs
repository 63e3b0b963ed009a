// _LevelGalleryAll: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class GalleryAll
	{
		public static void Build()
		{
		}
	}
}
