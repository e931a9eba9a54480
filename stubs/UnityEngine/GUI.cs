// Stands in for Unity's immediate-mode GUI (GUI, GUIContent, GUIStyle, GUISkin, GUILayout, ScaleMode): each pass records its controls, and the host's mouse and keys work them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIContent
	{
		public string text, tooltip;
		public GUIContent(string text) : this(text, "") { }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public class GUIStyle
	{
		public Vector2 CalcSize(GUIContent content) => new Vector2(7 * (content.text ?? "").Length, 20);
	}

	public class GUISkin
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string styleName) => styles.TryGetValue(styleName, out GUIStyle s) ? s : styles[styleName] = new GUIStyle();
	}

	public static class GUILayout { }

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin setSkin;
		static List<GUIControl> controls = new List<GUIControl>();
		internal static List<GUIControl> lastPass = new List<GUIControl>();
		static readonly Stack<(Vector2, Rect)> views = new Stack<(Vector2, Rect)>();
		static Vector2 mouse, offset; // the mouse in GUI coordinates; the current scroll view's offset
		static Rect clip;
		// Mouse buttons held at this pass, the button pressed in it (-1: none), the one holding `pressed`.
		static int heldMask, press = -1, pressedBy;
		static string pressed, focus, typed = ""; // the held control and the focused field, by kind and place in the pass
		static readonly Dictionary<string, int> drawn = new Dictionary<string, int>(); // controls of each kind drawn so far in the pass
		static bool released, wheelUsed;

		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get => setSkin ?? defaultSkin; set => setSkin = value; }
		public static string tooltip { get; set; } = "";

		internal static Vector2 MouseLocal => new Vector2(mouse.x - offset.x, mouse.y - offset.y);

		internal static void BeginPass()
		{
			int mask = 0;
			for (int b = 0; b < 7; b++) if (Input.GetMouseButton(b)) mask |= 1 << b;
			int downs = mask & ~heldMask, ups = heldMask & ~mask;
			heldMask = mask;
			press = downs == 0 ? -1 : BitOperations.TrailingZeroCount(downs);
			released = pressed != null && (ups >> pressedBy & 1) != 0;
			if (press >= 0)
			{
				pressed = focus = null;
				released = false;
			}
			Event e = Event.pass;
			e.button = (downs | ups) == 0 ? 0 : BitOperations.TrailingZeroCount(downs | ups);
			e.keyCode = Input.keysDown.Count > 0 ? Input.keysDown[0] : KeyCode.None;
			e.type = downs != 0 ? EventType.MouseDown : ups != 0 ? EventType.MouseUp : e.keyCode != KeyCode.None ? EventType.KeyDown
				: Input.wheel != 0 ? EventType.ScrollWheel : EventType.Repaint;
			mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			offset = Vector2.zero;
			clip = new Rect(0, 0, Screen.width, Screen.height);
			views.Clear();
			typed = Input.typed;
			tooltip = "";
			wheelUsed = false;
			controls = new List<GUIControl>();
			drawn.Clear();
		}

		internal static void EndPass()
		{
			if (pressed != null && (heldMask >> pressedBy & 1) == 0) pressed = null;
			lastPass = controls;
			views.Clear();
			offset = Vector2.zero;
		}

		internal static void Reset()
		{
			heldMask = 0;
			press = -1;
			pressed = focus = null;
			released = false;
			controls = new List<GUIControl>();
			lastPass = new List<GUIControl>();
			EndPass();
			color = Color.white;
			setSkin = null;
			tooltip = "";
			Event.pass.button = 0;
			Event.pass.keyCode = KeyCode.None;
			Event.pass.type = EventType.Repaint;
		}

		static GUIControl Put(string kind, Rect r, string text)
		{
			drawn.TryGetValue(kind, out int order);
			drawn[kind] = order + 1;
			var c = new GUIControl { Kind = kind, Rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height), Text = text, Order = order };
			if (!color.Equals(Color.white))
				c.State = color.ToString(); // a tinted control (greyed rows) shows its tint
			controls.Add(c);
			return c;
		}

		static bool Over(Rect r) => r.Contains(mouse) && clip.Contains(mouse);
		// As Unity's control ids, a control is named by the order it is drawn in, so a press stays with it when it moves.
		static string Id(GUIControl c) => c.Kind + " " + c.Order;

		// True while the mouse holds this control; a press goes to the first pressable control under it.
		static bool Held(GUIControl c)
		{
			if (press >= 0 && pressed == null && Over(c.Rect))
			{
				pressed = Id(c);
				pressedBy = press;
			}
			return pressed == Id(c);
		}

		// Released over the control that took the press (any mouse button, as Unity's buttons do).
		static bool Clicked(GUIControl c) => Held(c) && released && Over(c.Rect);

		public static void Label(Rect position, string text, GUIStyle style) => Put("Label", position, text);
		public static void Box(Rect position, string text, GUIStyle style) => Put("Box", position, text);
		public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill);
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Put("DrawTexture", position, image == null ? null : image.name);

		public static bool Button(Rect position, string text, GUIStyle style) => Clicked(Put("Button", position, text));

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			GUIControl c = Put("Button", position, content.text);
			if (!string.IsNullOrEmpty(content.tooltip) && Over(c.Rect)) tooltip = content.tooltip;
			return Clicked(c);
		}

		public static bool RepeatButton(Rect position, string text, GUIStyle style)
		{
			GUIControl c = Put("RepeatButton", position, text);
			return Held(c) && !released && Over(c.Rect);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			GUIControl c = Put("Toggle", position, text);
			if (Clicked(c)) value = !value;
			c.State = value.ToString();
			return value;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			GUIControl c = Put("TextField", position, null);
			text = text ?? "";
			if (Held(c) && press >= 0) focus = Id(c);
			if (focus == Id(c))
			{
				foreach (char ch in typed)
					if (ch == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
					else if (ch >= ' ') text += ch;
				typed = "";
			}
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			c.Text = c.State = text;
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			GUIControl c = Put("HorizontalSlider", position, null);
			if (Held(c)) value = leftValue + Mathf.Clamp01((mouse.x - c.Rect.x) / c.Rect.width) * (rightValue - leftValue);
			c.State = value.ToString(CultureInfo.InvariantCulture);
			return value;
		}

		// Controls inside are offset by the rect's position minus the scroll, and clipped to the rect.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			GUIControl c = Put("ScrollView", position, null);
			Rect s = c.Rect;
			if (Input.wheel != 0 && !wheelUsed && Over(s))
			{
				scrollPosition.y -= Input.wheel * 600; // 0.1 a wheel notch scrolls 60 px
				wheelUsed = true;
			}
			scrollPosition = new Vector2(Math.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - s.width)),
				Math.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - s.height)));
			c.State = FormattableString.Invariant($"{scrollPosition.x} {scrollPosition.y}");
			views.Push((offset, clip));
			float x = Math.Max(clip.x, s.x), y = Math.Max(clip.y, s.y);
			clip = new Rect(x, y, Math.Max(0, Math.Min(clip.xMax, s.xMax) - x), Math.Max(0, Math.Min(clip.yMax, s.yMax) - y));
			offset = new Vector2(s.x - scrollPosition.x - viewRect.x, s.y - scrollPosition.y - viewRect.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			if (views.Count > 0) (offset, clip) = views.Pop();
		}
	}
}
