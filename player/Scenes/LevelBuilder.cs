// _LevelBuilder: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class LevelBuilder
	{
		public static void Build()
		{
		}
	}
}
