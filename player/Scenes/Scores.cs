// _Scores: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class Scores
	{
		public static void Build()
		{
		}
	}
}
