// _LevelGallery: GalleryGUI with its skin, blank textures, six rating images and a click sound.
using UnityEngine;

namespace Player.Scenes
{
	public static class Gallery
	{
		public static void Build()
		{
			var go = B.Obj("GalleryGUI");
			B.Add<AudioSource>(go, a => a.clip = B.Clip("click", 0.2f));
			B.Add<GalleryGUI>(go, g =>
			{
				g.mySkin = B.Skin("mySkin");
				g.menu_background = B.Tex("menu_background");
				g.menu_background_glow = B.Tex("menu_background_glow");
				g.main_logo = B.Tex("main_logo");
				g.thumbnailLoading = B.Tex("thumbnailLoading");
				g.galleryItemBack = B.Tex("galleryItemBack");
				g.galleryItemBlue = B.Tex("galleryItemBlue");
				g.galleryItemGreen = B.Tex("galleryItemGreen");
				g.rating = B.Texs("rating", 6);
				g.imageNA = B.Tex("imageNA");
			});
		}
	}
}
