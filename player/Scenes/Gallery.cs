// _LevelGallery: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class Gallery
	{
		public static void Build()
		{
		}
	}
}
