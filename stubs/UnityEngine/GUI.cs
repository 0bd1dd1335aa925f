// Stand-in for Unity's engine: immediate-mode GUI that records what each frame draws and answers clicks from Input. Written for this project's callers; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public class Drawn
		{
			public readonly string kind, name, text;
			public readonly Rect rect;   // screen pixels, origin top-left
			public readonly float alpha;
			public readonly Color color;   // GUI.color when drawn
			public Drawn(string _kind, string _name, string _text, Rect _rect, Color _color) { kind = _kind; name = _name ?? ""; text = _text ?? ""; rect = _rect; color = _color; alpha = _color.a; }
			static int I(float _f) { return Mathf.RoundToInt(_f); }
			static string F(float _f) { return _f.ToString("0.##", CultureInfo.InvariantCulture); }
			public override string ToString()
			{
				string s = kind + " \"" + text.Replace("\r", "").Replace("\n", "\\n") + "\" style=" + name + " (" + I(rect.x) + "," + I(rect.y) + "," + I(rect.width) + "," + I(rect.height) + ")";
				if (alpha < 1f) s += " alpha=" + F(alpha);
				return color.r < 1f || color.g < 1f || color.b < 1f ? s + " color=" + F(color.r) + "," + F(color.g) + "," + F(color.b) : s;
			}
		}

		struct Group { public Vector2 offset; public Rect? clip; }

		static GUISkin defaultSkin = new GUISkin { name = "default" }, currentSkin = defaultSkin;
		static Matrix4x4 currentMatrix = Matrix4x4.identity;
		static readonly Stack<Group> groups = new Stack<Group>();
		static Vector2 offset;   // GUI-space offset of the current group
		static Rect? clip;       // screen rect of the current group (clicks outside it do not count)
		static List<Drawn> current = new List<Drawn>();
		static bool clickConsumed;

		public static IReadOnlyList<Drawn> lastFrame { get; private set; } = new List<Drawn>();
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get { return currentMatrix; } set { currentMatrix = value; } }
		public static GUISkin skin { get { return currentSkin; } set { currentSkin = value ?? defaultSkin; } }

		internal static void BeginFrame()
		{
			currentMatrix = Matrix4x4.identity;
			color = Color.white;
			depth = 0; currentSkin = defaultSkin;
			groups.Clear(); offset = Vector2.zero; clip = null;
			current = new List<Drawn>();
			clickConsumed = false;
		}
		internal static void EndFrame()
		{
			lastFrame = current;
			current = new List<Drawn>();
			groups.Clear(); offset = Vector2.zero; clip = null;
		}

		// GUI rect -> screen pixels (top-left origin): group offsets, then GUI.matrix.
		static Rect ToScreen(Rect _r)
		{
			Vector3 a = currentMatrix.MultiplyPoint(new Vector3(_r.x + offset.x, _r.y + offset.y, 0f));
			Vector3 b = currentMatrix.MultiplyPoint(new Vector3(_r.x + _r.width + offset.x, _r.y + _r.height + offset.y, 0f));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}
		static Vector2 TopLeft(Vector3 _yUp) { return new Vector2(_yUp.x, Screen.height - _yUp.y); }
		static bool Inside(Rect _screen, Vector2 _p) { return _screen.Contains(_p) && (clip == null || clip.Value.Contains(_p)); }

		static Rect Add(string _kind, string _name, string _text, Rect _r)
		{
			Rect s = ToScreen(_r);
			current.Add(new Drawn(_kind, _name, _text, s, color));
			return s;
		}
		static bool Clicked(Rect _screen)
		{
			if (clickConsumed || !Input.GetMouseButtonUp(0)) return false;
			if (!Inside(_screen, TopLeft(Input.mousePosition)) || !Inside(_screen, TopLeft(Input.pressPosition))) return false;
			clickConsumed = true;
			return true;
		}

		public static void Label(Rect _r, string _text, GUIStyle _style) { Add("label", _style.name, _text, _r); }
		public static void Label(Rect _r, GUIContent _content, GUIStyle _style) { Add("label", _style.name, _content.text, _r); }

		public static bool Button(Rect _r, string _text, GUIStyle _style) { return Clicked(Add("button", _style.name, _text, _r)); }
		public static bool Button(Rect _r, GUIContent _content, GUIStyle _style) { return Clicked(Add("button", _style.name, _content.text, _r)); }

		public static void DrawTexture(Rect _r, Texture _image) { Add("texture", _image != null ? _image.name : "", "", _r); }

		public static void BeginGroup(Rect _r) { PushGroup(_r, ToScreen(_r)); }
		public static void BeginGroup(Rect _r, GUIStyle _style) { PushGroup(_r, Add("group", (_style ?? GUIStyle.none).name, "", _r)); }
		static void PushGroup(Rect _r, Rect _screen)
		{
			groups.Push(new Group { offset = offset, clip = clip });
			offset = new Vector2(offset.x + _r.x, offset.y + _r.y);
			if (clip == null) clip = _screen;
			else
			{
				Rect c = clip.Value;
				float x0 = Math.Max(c.xMin, _screen.xMin), y0 = Math.Max(c.yMin, _screen.yMin);
				clip = new Rect(x0, y0, Math.Max(0f, Math.Min(c.xMax, _screen.xMax) - x0), Math.Max(0f, Math.Min(c.yMax, _screen.yMax) - y0));
			}
		}
		public static void EndGroup()
		{
			if (groups.Count == 0) return;
			Group g = groups.Pop();
			offset = g.offset; clip = g.clip;
		}

		public static float HorizontalSlider(Rect _r, float _value, float _left, float _right, GUIStyle _slider, GUIStyle _thumb)
		{
			Rect s = ToScreen(_r);
			if (Input.GetMouseButton(0) && s.width > 0 && Inside(s, TopLeft(Input.pressPosition)))
				_value = _left + (_right - _left) * Mathf.Clamp01((Input.mousePosition.x - s.x) / s.width);
			current.Add(new Drawn("slider", (_slider ?? GUIStyle.none).name, _value.ToString("0.###", CultureInfo.InvariantCulture), s, color));
			return _value;
		}

		/// <summary>
		/// The rect given is always returned unchanged, so a window never moves here, while Unity
		/// returns the position the user dragged the window to.
		/// </summary>
		public static Rect Window(int _id, Rect _r, WindowFunction _func, string _title)
		{
			PushGroup(_r, Add("window", skin.window.name, _title, _r));
			try { if (_func != null) _func(_id); }
			finally { EndGroup(); }
			return _r;
		}
		/// <summary>
		/// This body is empty, so nothing can be dragged here, unlike Unity, where dragging inside
		/// the given rect moves the window.
		/// </summary>
		public static void DragWindow(Rect _position) { }
	}
}
