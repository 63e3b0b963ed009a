// What the scene builders share: objects, prefabs and blank placeholder art, named after their fields.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player.Scenes
{
	public static class Table
	{
		/// <summary>
		/// Maps each scene name to the method that builds it, so a lookup by name runs that scene's
		/// builder; a repeated key would make the initializer throw when the class is first used.
		/// </summary>
		public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
		{
			{ "_Intro", Intro.Build },
			{ "_Setup", Setup.Build },
			{ "_Register", Register.Build },
			{ "_Title", Title.Build },
			{ "_Scores", Scores.Build },
			{ "_LevelGallery", Gallery.Build },
			{ "_LevelGalleryAll", GalleryAll.Build },
			{ "_Sandbox", Sandbox.Build },
			{ "_LevelBuilder", LevelBuilder.Build },
		};
	}

	public static class B
	{
		/// <summary>A scene object, under parent when given.</summary>
		public static GameObject Obj(string name, Transform parent = null, Vector3? position = null, string tag = null, int layer = 0)
		{
			var go = new GameObject(name);
			// The parent is set before the position, so the position is taken in the parent's
			// space.
			if (parent != null) go.transform.parent = parent;
			if (position.HasValue) go.transform.localPosition = position.Value;
			if (tag != null) go.tag = tag;
			// The layer is always written, so objects built without one land on layer 0.
			go.layer = layer;
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
		{
			var c = go.AddComponent<T>();
			// The setter runs after the component is attached, so a builder can fill its fields in
			// one call; a null setter leaves the defaults.
			set?.Invoke(c);
			return c;
		}

		/// <summary>An object outside the scene that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject go) { return UnityEngine.Engine.MakePrefab(go); }

		public static BoxCollider Box(GameObject go, Vector3? size = null, bool trigger = false)
		{
			// Without a size the collider is a unit cube, and it is solid unless trigger is asked
			// for.
			return Add<BoxCollider>(go, c => { c.size = size ?? Vector3.one; c.isTrigger = trigger; });
		}

		public static Texture2D Tex(string name) { return new Texture2D(name); }
		public static Texture2D[] Texs(string name, int count)
		{
			var t = new Texture2D[count];
			// Each name gets its index added, so Texs("rating", 3) gives rating0, rating1 and
			// rating2; a count of 0 gives an empty array.
			for (int i = 0; i < count; i++) t[i] = Tex(name + i);
			return t;
		}
		public static Material Mat(string name) { return new Material(name); }
		public static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }
		public static GUISkin Skin(string name) { return new GUISkin { name = name }; }
		public static Mesh Mesh(string name) { return new Mesh { name = name }; }

		/// <summary>A renderer with a material, so the scripts can colour and swap it.</summary>
		public static MeshRenderer Look(GameObject go, string material)
		{
			// Each call makes a new material, named after the argument, so no two renderers share
			// one.
			return Add<MeshRenderer>(go, r => r.material = Mat(material));
		}
	}
}
