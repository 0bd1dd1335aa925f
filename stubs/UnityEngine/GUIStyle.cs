// Stand-in for Unity's engine: the look and metrics of a GUI control. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(),
			focused = new GUIStyleState(), onNormal = new GUIStyleState();
		public RectOffset margin = new RectOffset(), padding = new RectOffset(), border = new RectOffset(), overflow = new RectOffset();
		public float fixedWidth, fixedHeight;
		public TextAnchor alignment;
		public int fontSize;
		public bool wordWrap, stretchWidth = true, stretchHeight, richText = true;
		public Vector2 contentOffset;

		public static GUIStyle none { get; } = new GUIStyle();

		public GUIStyle() { }
		internal GUIStyle(string _name) { name = _name; }
		public GUIStyle(GUIStyle _other)
		{
			if (_other == null) return;
			name = _other.name;
			normal = Copy(_other.normal); hover = Copy(_other.hover); active = Copy(_other.active);
			focused = Copy(_other.focused); onNormal = Copy(_other.onNormal);
			margin = Copy(_other.margin); padding = Copy(_other.padding); border = Copy(_other.border); overflow = Copy(_other.overflow);
			fixedWidth = _other.fixedWidth; fixedHeight = _other.fixedHeight; alignment = _other.alignment; fontSize = _other.fontSize;
			wordWrap = _other.wordWrap; stretchWidth = _other.stretchWidth; stretchHeight = _other.stretchHeight;
			richText = _other.richText; contentOffset = _other.contentOffset;
		}
		static GUIStyleState Copy(GUIStyleState _s) { return _s == null ? new GUIStyleState() : new GUIStyleState(_s); }
		static RectOffset Copy(RectOffset _o) { return _o == null ? new RectOffset() : new RectOffset(_o.left, _o.right, _o.top, _o.bottom); }

		public Vector2 CalcSize(GUIContent _content)
		{
			string t = _content == null ? "" : _content.text;
			Texture img = _content == null ? null : _content.image;
			float w = 8f * t.Length, h = t.Length > 0 ? (fontSize > 0 ? fontSize : 16) : 0f;
			if (img != null) { w += img.width; h = Math.Max(h, img.height); }
			if (padding != null) { w += padding.horizontal; h += padding.vertical; }
			return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : h);
		}

		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}
}
