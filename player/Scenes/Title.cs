// _Title: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class Title
	{
		public static void Build()
		{
		}
	}
}
