// _Intro: the intro movie (a blank movie of a few seconds) with its sound; then _Setup.
using UnityEngine;

namespace Player.Scenes
{
	public static class Intro
	{
		public static void Build()
		{
			var go = B.Obj("IntroMovie");
			var video = B.Add<GUITexture>(go, g => g.texture = new MovieTexture { name = "intro_movie", duration = 4f });
			B.Add<AudioSource>(go, a => a.clip = B.Clip("intro_audio", 4f));
			B.Add<PlayIntroMovie>(go, p => { p.levelToLoad = "_Setup"; p.levelLoadDelay = 0.5f; p.video = video; });
		}
	}
}
