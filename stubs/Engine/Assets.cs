// Stand-in for the Unity 3 engine's assets and plain components (textures, materials, meshes,
// renderers, lights, animation, audio and movies), input, and WWW/WWWForm. Nothing is drawn or
// heard: art is a named blank, audio and movies play for their length in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width = 64, height = 64;
		public Texture() { }
		public Texture(string name) { this.name = name; }
	}

	public class Texture2D : Texture
	{
		[NonSerialized] Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Texture2D(string name) : base(name) { }
		Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
		/// <summary>Nothing is rendered: the screen read is blank (black).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, new Color(0, 0, 0, 1));
		}
		internal byte[] Rgba()
		{
			var bytes = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					var c = Pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 4;
					bytes[i] = (byte)(Mathf.Clamp01(c.r) * 255); bytes[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255);
					bytes[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255); bytes[i + 3] = (byte)(Mathf.Clamp01(c.a) * 255);
				}
			return bytes;
		}
		public byte[] EncodeToPNG()
		{
			using (var ms = new System.IO.MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}
		/// <summary>
		/// In this stub any non-empty array counts as loaded, and the texture keeps its size and
		/// pixels. Unity decodes the image, resizes the texture to it and returns false for data it
		/// cannot decode.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class RenderTexture : Texture { }

	public class MovieTexture : Texture
	{
		/// <summary>
		/// In this stub the duration is a fixed three seconds, whereas Unity reads it from the
		/// movie.
		/// </summary>
		public float duration = 3f;
		[NonSerialized] float startedAt = -1;
		public void Play() { startedAt = Time.realtimeSinceStartup; }
		public bool isPlaying { get { return startedAt >= 0 && Time.realtimeSinceStartup < startedAt + duration; } }
	}

	public class Shader : Object { }
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
		public Shader shader;
		public Material() { }
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
	}

	public class Mesh : Object { }
	public class MeshFilter : Component { public Mesh mesh; }
	public class TextMesh : Component { public string text = string.Empty; }

	public class Renderer : Component
	{
		public bool enabled = true;
		[NonSerialized] internal bool visible;	// on the main camera's screen (Engine.Visibility)
		public Material[] materials = new Material[0];
		public Material material
		{
			// In this stub the getter returns the shared first material itself, so changing it
			// affects every renderer holding it. Unity's material getter gives each renderer its
			// own copy.
			get { return materials.Length > 0 ? materials[0] : null; }
			set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
		}
		/// <summary>The object's unit box under its transform.</summary>
		public Bounds bounds
		{
			get
			{
				var t = transform;
				var b = new Bounds(t.position, Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
				return b;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { if (index < positions.Length) positions[index] = position; }
	}

	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public LightShadows shadows;
		public float intensity = 1f;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] string playing;
		public bool Play() { playing = "default"; return true; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] internal float endsAt = -1;
		public void Play()
		{
			endsAt = clip ? Time.realtimeSinceStartup + clip.length : -1;
			Audio.Playing.Add(this);
		}
		public void Stop() { endsAt = -1; }
		public bool isPlaying { get { return endsAt >= 0 && (loop || Time.realtimeSinceStartup < endsAt); } }
	}
	public class AudioListener : Behaviour { }

	/// <summary>Ends each source's play when its clip's length has passed.</summary>
	public static class Audio
	{
		internal static HashSet<AudioSource> Playing = new HashSet<AudioSource>();
		internal static void Tick() { Playing.RemoveWhere(s => !s || !s.isPlaying); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftBracket = 91, Backslash = 92, RightBracket = 93,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	/// <summary>Stand-in for Input: the host presses and releases keys and moves the pointer.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
		public static Vector3 mousePosition;
		static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
		{
			{ "Zoom", "left ctrl" }, { "Game Speed Down", "[" }, { "Game Speed Up", "]" },
			{ "Tower ReTarget", "t" }, { "Clear Selection", "space" },
		};
		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
		{
			{ "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "return", KeyCode.Return }, { "escape", KeyCode.Escape },
			{ "space", KeyCode.Space }, { "[", KeyCode.LeftBracket }, { "]", KeyCode.RightBracket }, { "\\", KeyCode.Backslash },
			{ "delete", KeyCode.Delete }, { "enter", KeyCode.KeypadEnter }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
			{ "right", KeyCode.RightArrow }, { "left", KeyCode.LeftArrow }, { "right shift", KeyCode.RightShift },
			{ "left shift", KeyCode.LeftShift }, { "right ctrl", KeyCode.RightControl }, { "left ctrl", KeyCode.LeftControl },
			{ "right alt", KeyCode.RightAlt }, { "left alt", KeyCode.LeftAlt }, { "mouse 0", KeyCode.Mouse0 },
			{ "mouse 1", KeyCode.Mouse1 }, { "mouse 2", KeyCode.Mouse2 },
		};

		/// <summary>The KeyCode of a Unity key name ("escape", "w", "1", "left ctrl"...); None if unknown.</summary>
		public static KeyCode KeyOf(string name)
		{
			// An unknown name gives None here, so GetKeyDown(string) just returns false; Unity
			// throws an ArgumentException for a key name it does not know.
			name = name.ToLowerInvariant();
			if (names.TryGetValue(name, out var k)) return k;
			if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			return KeyCode.None;
		}
		static char CharOf(KeyCode k)
		{
			if (k >= KeyCode.A && k <= KeyCode.Z || k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 || k == KeyCode.Space || k == KeyCode.LeftBracket || k == KeyCode.RightBracket) return (char)k;
			return k == KeyCode.Return ? '\n' : '\0';
		}

		/// <summary>The host's key presses, taking effect at the start of the next frame.</summary>
		public static void Press(KeyCode key) { queued.Add((key, true)); }
		public static void Release(KeyCode key) { queued.Add((key, false)); }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			Event evt = null;
			foreach (var (key, press) in queued)
			{
				if (press && held.Add(key)) { down.Add(key); if (key < KeyCode.Mouse0) evt = new Event { type = EventType.KeyDown, keyCode = key, character = CharOf(key) }; }
				if (!press && held.Remove(key)) up.Add(key);
			}
			queued.Clear();
			Event.current = evt ?? new Event();
		}
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); queued.Clear(); mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Only the five names in buttons are known in this stub, each tied to one fixed key, and
		/// any other name returns false. Unity reads buttons from the Input Manager and throws an
		/// ArgumentException for one that is not set up.
		/// </summary>
		public static bool GetButtonDown(string name) { return buttons.TryGetValue(name, out var k) && GetKeyDown(k); }
	}

	public sealed class WWWForm
	{
		internal Dictionary<string, string> fields = new Dictionary<string, string>();
		internal Dictionary<string, (byte[] Data, string FileName, string MimeType)> files = new Dictionary<string, (byte[], string, string)>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int value) { fields[fieldName] = value.ToString(); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files[fieldName] = (contents, fileName, mimeType); }
	}

	/// <summary>A web request answered in-process by the stand-in server registered for its host; done a frame later.</summary>
	public delegate byte[] WebHandler(string method, Uri url, Dictionary<string, string> fields, Dictionary<string, (byte[] Data, string FileName, string MimeType)> files);

	public sealed class WWW : IEnumerator
	{
		static Dictionary<string, WebHandler> hosts = new Dictionary<string, WebHandler>(StringComparer.OrdinalIgnoreCase);
		static List<WWW> pending = new List<WWW>();
		readonly WWWForm form;
		byte[] answer = new byte[0];
		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// In this stub progress is only 0 or 1, with the whole answer arriving at once, whereas
		/// Unity reports partial progress while a download runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string data { get { return isDone ? Encoding.UTF8.GetString(answer) : string.Empty; } }

		public static void RegisterHost(string host, WebHandler handler) { hosts[host] = handler; }
		public static void ClearHosts() { hosts.Clear(); pending.Clear(); }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) { this.url = url; this.form = form; pending.Add(this); }

		internal static void ProcessPending()
		{
			var now = pending.ToArray();
			pending.Clear();
			foreach (var w in now) w.Answer();
		}

		void Answer()
		{
			isDone = true;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { error = "Malformed URL: " + url; return; }
			if (!hosts.TryGetValue(uri.Host, out var handler)) { error = "Could not resolve host: " + uri.Host; return; }
			try
			{
				answer = handler(form == null ? "GET" : "POST", uri, form == null ? new Dictionary<string, string>() : new Dictionary<string, string>(form.fields),
					form == null ? new Dictionary<string, (byte[], string, string)>() : new Dictionary<string, (byte[], string, string)>(form.files)) ?? new byte[0];
			}
			catch (Exception e) { error = "500 Internal Server Error: " + e.Message; answer = new byte[0]; }
		}

		public void LoadImageIntoTexture(Texture2D tex) { if (isDone && error == null && tex != null) tex.LoadImage(answer); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? string.Empty).Replace("+", " ")); }

		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return !isDone; }
		void IEnumerator.Reset() { }
	}
}
