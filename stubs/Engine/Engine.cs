// Stand-in for the Unity 3 engine's player loop: the scene's objects, the frame (FixedUpdate steps,
// Update, coroutines, LateUpdate, OnGUI, end of frame), Instantiate and Destroy, and scene loading.
// The host (player/) registers a builder per scene and calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		public static Action<string> Output = Console.WriteLine;
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static string SceneName = string.Empty;
		public static bool QuitRequested;

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> awakePending = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static string pendingScene;
		static bool building;
		static float fixedAccum;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static Engine() { Boo.Lang.Runtime.RuntimeServices.ObjectTruth = o => !(o is Object u) || u; }

		/// <summary>Empties the world: a fresh start for a new run (tests start each run with it).</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) go.destroyed = true;
			objects.Clear(); awakePending.Clear(); coroutines.Clear(); destroys.Clear();
			pendingScene = null; fixedAccum = 0; QuitRequested = false; SceneName = string.Empty;
			Time.Reset(); Input.Reset(); GuiHost.Controls.Clear(); UnityEngine.Random.seed = 0;
		}

		public static IEnumerable<GameObject> Live() { return objects.Where(g => g.inScene && !g.destroyed).ToArray(); }
		public static IEnumerable<T> LiveComponents<T>() where T : Component
		{
			foreach (var go in Live()) if (go.active) foreach (var c in go.components.ToArray()) if (c is T t && !c.destroyed) yield return t;
		}

		internal static void Register(GameObject go) { go.inScene = true; objects.Add(go); }
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (building) awakePending.Add(mb);
				else if (c.gameObject.inScene) Awake(mb);
			}
		}
		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
		}

		/// <summary>Takes an object and its children out of the scene: a prefab, not found and not updated.</summary>
		public static T MakePrefab<T>(T obj) where T : Object
		{
			var go = obj is Component c ? c.gameObject : obj as GameObject;
			foreach (var g in Hierarchy(go)) { g.inScene = false; objects.Remove(g); awakePending.RemoveAll(m => m.gameObject == g); }
			return obj;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a method by name, as Unity's messages do: a parameter must accept the value's type.
		/// An IEnumerator method runs as a coroutine. Returns whether a method was called.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			var m = Method(mb.GetType(), name);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				if (value != null && !ps[0].ParameterType.IsInstanceOfType(value))
				{
					Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": a " + value.GetType().Name + " was sent, the function takes a " + ps[0].ParameterType.Name);
					return false;
				}
				args = new[] { value };
			}
			else if (ps.Length > 1) return false;
			object r;
			try { r = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Output("exception: " + e.InnerException); return true; }
			if (r is IEnumerator routine) StartCoroutine(mb, routine);
			return true;
		}

		// ---- Instantiate and Destroy ----
		static List<GameObject> Hierarchy(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++) foreach (Transform c in list[i].transform) list.Add(c.gameObject);
			return list;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!(original is GameObject) && !(original is Component)) return CloneAsset(original);
			var srcRoot = original is Component oc ? oc.gameObject : (GameObject)original;
			var src = Hierarchy(srcRoot);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copies = new List<GameObject>();
			foreach (var s in src)
			{
				var g = new GameObject(s.name, true) { active = s.active, tag = s.tag, layer = s.layer };
				map[s] = g;
				copies.Add(g);
				foreach (var c in s.components)
				{
					if (c.destroyed) continue;
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					if (n is Transform nt) g.tr = nt;
					g.components.Add(n);
					map[c] = n;
				}
			}
			for (int i = 0; i < src.Count; i++)
			{
				var st = src[i].transform; var ct = (Transform)map[st];
				if (i > 0) ct.SetParentRaw((Transform)map[st.parent]);
			}
			foreach (var pair in map.ToArray())
				if (pair.Key is Component sc) CopyFields(sc, pair.Value, map);
			var root = copies[0];
			root.name = srcRoot.name + "(Clone)";
			if (position.HasValue) { root.transform.localPosition = position.Value; root.transform.localRotation = rotation.Value; }
			else { root.transform.localPosition = srcRoot.transform.position; root.transform.localRotation = srcRoot.transform.rotation; }
			foreach (var g in copies) { g.inScene = true; objects.Add(g); }
			foreach (var g in copies) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) { if (building) awakePending.Add(mb); else if (g.active) Awake(mb); }
			return map[original];
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
			if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
			if (typeof(IEnumerable).IsAssignableFrom(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(string) && !f.FieldType.IsArray && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))) return false;	// Unity keeps no Array, ArrayList or Hashtable: a copy has its own
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
			if (v is System.Array a)
			{
				var copy = System.Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) list.Add(CopyValue(e, map));
				return list;
			}
			if (type.IsSerializable && !(v is IEnumerable) && !(v is Delegate))
			{
				var copy = Activator.CreateInstance(type, true);
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}

		internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, Time.time + t)); }

		/// <summary>Takes out what has come due: called at the end of each loop of the frame, so a Destroy with no delay is gone before the next loop.</summary>
		static void FlushDestroys()
		{
			foreach (var d in destroys.ToArray())
				if (Time.time >= d.at) { destroys.Remove(d); if (d.obj) DestroyNow(d.obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Transform tr) obj = tr.gameObject;
			if (obj is GameObject go)
			{
				foreach (var g in Hierarchy(go))
				{
					foreach (var c in g.components) c.destroyed = true;
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.SetParentRaw(null);
			}
			else
			{
				obj.destroyed = true;
				if (obj is Component c) c.gameObject.components.Remove(c);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool OwnerGone(Coroutine co) { return co.owner == null || !co.owner.gameObject; }

		/// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			while (true)
			{
				if (co.done) return;
				if (OwnerGone(co)) { co.done = true; return; }
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Output("exception: " + e); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested && !(y is WWW)) { co.stack.Push(nested); continue; }
				co.wait = y;
				if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			var y = co.wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.resumeAt;
			if (y is Coroutine other) return other.done;
			if (y is WWW www) return www.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (OwnerGone(co)) { co.done = true; continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- the frame ----
		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (var mb in LiveComponents<MonoBehaviour>()) if (mb.enabled && mb.awoken) yield return mb;
		}

		/// <summary>Loads a scene at once: the host's first scene, or one opened by name.</summary>
		public static void LoadScene(string name)
		{
			foreach (var go in objects.ToArray())
				if (!go.transform.root.gameObject.keep && !go.destroyed) DestroyNow(go.transform.root.gameObject);
			destroys.RemoveAll(d => !d.obj);
			if (!Scenes.TryGetValue(name, out var build))
			{
				Output("unknown scene: " + name);
				return;
			}
			SceneName = name;
			building = true;
			try { build(); }
			finally { building = false; }
			var pending = awakePending.ToArray();
			awakePending.Clear();
			foreach (var mb in pending) if (mb.gameObject.inScene && mb.gameObject.active) Awake(mb);
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		/// <summary>A renderer whose bounds come onto the main camera's screen gets OnBecameVisible; one that leaves it, OnBecameInvisible.</summary>
		static void Visibility()
		{
			// Only the main camera is checked here, and a renderer counts as seen when the screen
			// rectangle around its bounds' eight projected corners overlaps the fixed screen size.
			// Unity sends these messages when a renderer becomes visible to any camera.
			var cam = Camera.main;
			if (!cam) return;
			foreach (var r in LiveComponents<Renderer>().ToArray())
			{
				Bounds b = r.bounds;
				float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
				for (int i = 0; i < 8; i++)
				{
					var p = cam.WorldToScreenPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z));
					x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
				}
				bool seen = r.enabled && x1 >= 0 && y1 >= 0 && x0 <= Screen.width && y0 <= Screen.height;
				if (seen == r.visible) continue;
				r.visible = seen;
				r.gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static void Frame()
		{
			Input.BeginFrame();
			WWW.ProcessPending();
			foreach (var mb in Behaviours().ToArray())
				if (!mb.started && mb) { mb.started = true; Call(mb, "Start", null); }
			FlushDestroys();
			fixedAccum += Time.deltaTime;
			Time.inFixedStep = true;
			while (fixedAccum >= FrameTime - 1e-6f)
			{
				fixedAccum -= FrameTime;
				Time.fixedTime += FrameTime;
				foreach (var mb in Behaviours().ToArray()) if (mb) Call(mb, "FixedUpdate", null);
				FlushDestroys();
				PhysicsWorld.Step();
				FlushDestroys();
			}
			Time.inFixedStep = false;
			foreach (var mb in Behaviours().ToArray()) if (mb && mb.started) Call(mb, "Update", null);
			FlushDestroys();
			RunCoroutines(false);
			FlushDestroys();
			foreach (var mb in Behaviours().ToArray()) if (mb && mb.started) Call(mb, "LateUpdate", null);
			FlushDestroys();
			Visibility();
			GuiHost.BeginFrame();
			// OnGUI is called once a frame here, with no layout or input events, whereas Unity
			// calls it several times a frame, once for each event it handles.
			foreach (var mb in Behaviours().ToArray())
				if (mb) { GUI.enabled = true; GUI.color = Color.white; Call(mb, "OnGUI", null); }
			GuiHost.EndFrame();
			Audio.Tick();
			RunCoroutines(true);
			FlushDestroys();
			Time.Advance();
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
		}

	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		internal static bool inFixedStep;
		/// <summary>Inside FixedUpdate (and the physics step) it is fixedDeltaTime, as in Unity: the frame already runs timeScale fixed steps.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : Engine.FrameTime * timeScale; } }
		/// <summary>
		/// This is fixed at the frame time and cannot be set, while Unity lets a script set
		/// fixedDeltaTime.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.FrameTime; } }
		/// <summary>
		/// realtimeSinceStartup grows by one frame time per frame here, not with the wall clock as
		/// in Unity.
		/// </summary>
		internal static void Advance() { time += deltaTime; realtimeSinceStartup += Engine.FrameTime; }
		internal static void Reset() { timeScale = 1f; inFixedStep = false; time = 0; fixedTime = 0; realtimeSinceStartup = 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output("log: " + message); }
		/// <summary>
		/// Errors go out with the same "log: " prefix as Log, while Unity marks them as errors in
		/// its log.
		/// </summary>
		public static void LogError(object message) { Engine.Output("log: " + message); }
		/// <summary>
		/// This draws nothing, whereas Unity draws the line for debugging in the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, LinuxPlayer = 13 }

	public static class Application
	{
		public static string dataPath = "player-data";
		public static bool runInBackground;
		/// <summary>
		/// This is always false, even though Unity reports true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// This is fixed at LinuxPlayer, while Unity reports the platform the game actually runs
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		/// <summary>
		/// This only sets a flag for the host to read, whereas Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// The address is printed instead of being opened in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Engine.Output("open: " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1024 by 768 here, while Unity reports the current resolution.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool showCursor = true;
		public static bool fullScreen;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is fixed text, whereas Unity reports the graphics device it found.
		/// </summary>
		public static string graphicsDeviceName { get { return "stand-in renderer"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
	}

	/// <summary>Stand-in for PlayerPrefs: a file in the data folder, written on every Set.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		public static string FilePath;
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (FilePath != null && System.IO.File.Exists(FilePath))
					foreach (var line in System.IO.File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return values;
			}
		}
		/// <summary>Points the prefs at a file (and forgets what was read before).</summary>
		public static void Open(string path) { FilePath = path; values = null; }
		static void Set(string key, string value)
		{
			Values[key] = value;
			if (FilePath == null) return;
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FilePath)));
			System.IO.File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, "i" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s" + value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.StartsWith("i") ? int.Parse(v.Substring(1)) : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.StartsWith("f") ? float.Parse(v.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
		}
	}
}
