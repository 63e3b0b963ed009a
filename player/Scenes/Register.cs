// _Register: (to be built).
using UnityEngine;

namespace Player.Scenes
{
	public static class Register
	{
		public static void Build()
		{
		}
	}
}
