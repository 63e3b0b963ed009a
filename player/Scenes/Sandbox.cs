// _Sandbox: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class Sandbox
	{
		public static void Build()
		{
		}
	}
}
