// _Register: the registration form (register) with its skin.
using UnityEngine;

namespace Player.Scenes
{
	public static class Register
	{
		public static void Build()
		{
			B.Add<register>(B.Obj("Register"), r => r.mySkin = B.Skin("mySkin"));
		}
	}
}
