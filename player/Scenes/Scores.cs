// _Scores: GameScoreManager with its skin, blank textures and a click sound.
using UnityEngine;

namespace Player.Scenes
{
	public static class Scores
	{
		public static void Build()
		{
			var go = B.Obj("GameScoreManager");
			B.Add<AudioSource>(go, a => a.clip = B.Clip("click", 0.2f));
			B.Add<GameScoreManager>(go, s =>
			{
				s.mySkin = B.Skin("mySkin");
				s.menu_background = B.Tex("menu_background");
				s.menu_background_glow = B.Tex("menu_background_glow");
				s.main_logo = B.Tex("main_logo");
			});
		}
	}
}
