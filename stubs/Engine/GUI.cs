// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent,
// GUILayoutOption, ScaleMode, Event, EventType). OnGUI runs once a frame; each control drawn is
// recorded for the text-mode player (GuiHost), which answers buttons and toggles with its clicks,
// text fields and sliders with its typed values. Nothing is drawn; styles are names; GUILayout has
// no layout engine, so its controls have no rect (no hover, no tooltip).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class GuiControl
	{
		public int Number;
		public string Kind;
		public string Text;
		public string Style;
		public bool Enabled;
		public bool? Value;
		public string Tooltip;
		internal bool Blank;	// the content has no text of its own

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Number).Append(' ').Append(Kind).Append(" \"").Append(Esc(Text)).Append('"');
			if (Blank && Style != "") sb.Append(" [").Append(Style).Append(']');
			if (Blank && !string.IsNullOrEmpty(Tooltip) && (Kind == "Button" || Kind == "Toggle")) sb.Append(" tip \"").Append(Esc(Tooltip)).Append('"');
			if (Value.HasValue) sb.Append(Value.Value ? " (on)" : " (off)");
			if (!Enabled) sb.Append(" (disabled)");
			return sb.ToString();
		}

		static string Esc(string s) { return (s ?? "").Replace("\n", "\\n"); }
	}

	public static class GuiHost
	{
		public static List<GuiControl> Controls = new List<GuiControl>();
		public static string ClickText;
		public static int ClickNumber;
		public static Dictionary<int, string> TypedText = new Dictionary<int, string>();
		public static Dictionary<int, float> SliderValue = new Dictionary<int, float>();

		static List<GuiControl> frame = new List<GuiControl>();
		static Stack<float[]> origins = new Stack<float[]>();
		static float ox, oy;	// absolute origin of the current group, area or window

		public static void BeginFrame()
		{
			frame = new List<GuiControl>();
			origins.Clear(); ox = oy = 0;
			GUI.enabled = true; GUI.color = new Color(1f, 1f, 1f, 1f); GUI.changed = false; GUI.depth = 0; GUI.tooltip = "";
		}

		public static void EndFrame()
		{
			Controls = frame;
			ClickText = null; ClickNumber = 0; TypedText.Clear(); SliderValue.Clear();
		}

		internal static void Push(float x, float y, bool absolute)
		{
			origins.Push(new float[] { ox, oy });
			if (absolute) { ox = x; oy = y; } else { ox += x; oy += y; }
		}

		internal static void Pop()
		{
			if (origins.Count == 0) return;
			float[] o = origins.Pop(); ox = o[0]; oy = o[1];
		}

		// Records a control; a known rect (relative to the current origin) under the pointer sets GUI.tooltip.
		internal static GuiControl Add(string kind, Rect? rect, GUIContent content, GUIStyle style, bool absolute = false)
		{
			content = content ?? new GUIContent("", "");
			GuiControl c = new GuiControl();
			c.Number = frame.Count + 1;
			c.Kind = kind;
			c.Blank = string.IsNullOrEmpty(content.text);
			c.Text = !c.Blank ? content.text : content.image != null ? "[" + content.image.name + "]" : "";
			c.Style = style == null || style.name == null ? "" : style.name;
			c.Enabled = GUI.enabled;
			c.Tooltip = content.tooltip ?? "";
			frame.Add(c);
			if (rect.HasValue && c.Tooltip != "")
			{
				Rect r = rect.Value;
				Rect abs = absolute ? r : new Rect(r.x + ox, r.y + oy, r.width, r.height);
				Vector3 m = Input.mousePosition;
				if (abs.Contains(new Vector2(m.x, Screen.height - m.y))) GUI.tooltip = c.Tooltip;
			}
			return c;
		}

		// A waiting click presses the first enabled Button/Toggle it names (by number, text, tooltip or style).
		internal static bool Pressed(GuiControl c)
		{
			if (!c.Enabled) return false;
			bool hit = ClickNumber != 0 ? ClickNumber == c.Number
				: ClickText != null && (c.Text.Contains(ClickText, StringComparison.Ordinal)
					|| c.Blank && (c.Tooltip.Contains(ClickText, StringComparison.Ordinal) || c.Style == ClickText));
			if (hit) { ClickText = null; ClickNumber = 0; }
			return hit;
		}

		internal static string Field(string kind, Rect? rect, string text, int maxLength, GUIStyle style, char mask = '\0')
		{
			text = text ?? "";
			GuiControl c = Add(kind, rect, new GUIContent(text, ""), style);
			string typed;
			if (c.Enabled && TypedText.TryGetValue(c.Number, out typed))
			{
				TypedText.Remove(c.Number);
				typed = typed ?? "";
				text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				GUI.changed = true;
			}
			c.Text = mask != '\0' ? new string(mask, text.Length) : text;
			c.Blank = c.Text == "";
			return text;
		}

		internal static bool Toggle(Rect? rect, bool value, GUIContent content, GUIStyle style)
		{
			GuiControl c = Add("Toggle", rect, content, style);
			if (Pressed(c)) { value = !value; GUI.changed = true; }
			c.Value = value;
			return value;
		}

		internal static float Slider(Rect? rect, float value, float left, float right, GUIStyle style)
		{
			GuiControl c = Add("Slider", rect, new GUIContent("", ""), style);
			float v;
			if (c.Enabled && SliderValue.TryGetValue(c.Number, out v))
			{
				SliderValue.Remove(c.Number);
				value = Math.Clamp(v, Math.Min(left, right), Math.Max(left, right));
				GUI.changed = true;
			}
			c.Text = value.ToString("0.###", CultureInfo.InvariantCulture);
			c.Blank = false;
			return value;
		}

		internal static GUIContent Content(string text) { return new GUIContent(text, ""); }
		internal static GUIContent Content(Texture image) { return new GUIContent(image, ""); }
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyle(string name) { this.name = name; }
		/// <summary>
		/// A string becomes a fresh style carrying just that name, while Unity's conversion looks
		/// the name up in the current GUI.skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(name); }
		public override string ToString() { return name; }
	}

	public class GUISkin : Object {}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
	}

	public class GUILayoutOption
	{
		public string type;
		public float value;
		public GUILayoutOption(string type, float value) { this.type = type; this.value = value; }
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		/// <summary>
		/// The current event stays a Repaint unless a caller replaces it, because OnGUI runs once a
		/// frame here. In Unity, Event.current changes with each event being handled.
		/// </summary>
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public char character;
		static Event cur = new Event();
		public static Event current { get { return cur; } set { cur = value ?? new Event(); } }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static bool enabled = true;
		public static bool changed;
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static int depth;
		public static GUISkin skin;
		static string tip = "";
		public static string tooltip { get { return tip; } set { tip = value ?? ""; } }

		public static void Label(Rect position, string text) { GuiHost.Add("Label", position, GuiHost.Content(text), null); }
		public static void Label(Rect position, string text, GUIStyle style) { GuiHost.Add("Label", position, GuiHost.Content(text), style); }
		public static void Label(Rect position, Texture image) { GuiHost.Add("Label", position, GuiHost.Content(image), null); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { GuiHost.Add("Label", position, content, style); }

		public static void Box(Rect position, string text, GUIStyle style) { GuiHost.Add("Box", position, GuiHost.Content(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { GuiHost.Add("Box", position, content, style); }

		public static bool Button(Rect position, string text) { return Button(position, GuiHost.Content(text), null); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, GuiHost.Content(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, GuiHost.Content(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return GuiHost.Pressed(GuiHost.Add("Button", position, content, style)); }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return GuiHost.Toggle(position, value, GuiHost.Content(text), style); }

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return GuiHost.Field("TextField", position, text, maxLength, style); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return GuiHost.Field("PasswordField", position, password, maxLength, style, maskChar); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f)
		{
			if (image == null) return;
			GuiHost.Add("Texture", position, new GUIContent(image.name, ""), null).Blank = false;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content)
		{
			GuiHost.Add("Window", clientRect, content, null, true);
			GuiHost.Push(clientRect.x, clientRect.y, true);
			try { func(id); } finally { GuiHost.Pop(); }
			// The rect comes back exactly as it was passed in, whereas Unity returns the window's
			// rect after any drag by the user.
			return clientRect;
		}

		/// <summary>
		/// This is empty, so a window never moves, whereas Unity lets the user drag it by this
		/// area.
		/// </summary>
		public static void DragWindow(Rect position) {}
		/// <summary>
		/// This is empty, while Unity brings the window to the front and gives it focus.
		/// </summary>
		public static void FocusWindow(int windowID) {}

		public static void BeginGroup(Rect position) { GuiHost.Push(position.x, position.y, false); }
		public static void BeginGroup(Rect position, string text)
		{
			if (!string.IsNullOrEmpty(text)) GuiHost.Add("Label", position, GuiHost.Content(text), null);
			GuiHost.Push(position.x, position.y, false);
		}
		public static void EndGroup() { GuiHost.Pop(); }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }

		public static void BeginArea(Rect screenRect) { GuiHost.Push(screenRect.x, screenRect.y, false); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style)
		{
			GuiHost.Add("Box", screenRect, GuiHost.Content(text), style);
			GuiHost.Push(screenRect.x, screenRect.y, false);
		}
		public static void EndArea() { GuiHost.Pop(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) {}
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) {}
		public static void EndHorizontal() {}
		public static void BeginVertical(params GUILayoutOption[] options) {}
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) {}
		public static void EndVertical() {}
		public static void FlexibleSpace() {}
		public static void Space(float pixels) {}

		public static void Label(string text, params GUILayoutOption[] options) { GuiHost.Add("Label", null, GuiHost.Content(text), null); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GuiHost.Add("Label", null, GuiHost.Content(text), style); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GuiHost.Add("Label", null, GuiHost.Content(image), null); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { GuiHost.Add("Label", null, GuiHost.Content(image), style); }

		public static bool Button(string text, params GUILayoutOption[] options) { return GuiHost.Pressed(GuiHost.Add("Button", null, GuiHost.Content(text), null)); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GuiHost.Pressed(GuiHost.Add("Button", null, GuiHost.Content(text), style)); }

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GuiHost.Toggle(null, value, GuiHost.Content(text), style); }

		public static string TextField(string text, params GUILayoutOption[] options) { return GuiHost.Field("TextField", null, text, -1, null); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GuiHost.Field("TextField", null, text, maxLength, null); }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GuiHost.Slider(null, value, leftValue, rightValue, null); }
	}
}
