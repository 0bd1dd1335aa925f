// Stand-in for Unity's engine: the look and metrics of a GUI control. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset margin = new RectOffset();
		public float fixedWidth, fixedHeight;
		public TextAnchor alignment;

		public static GUIStyle none { get; } = new GUIStyle();

		public GUIStyle() { }
		internal GUIStyle(string _name) { name = _name; }
		public GUIStyle(GUIStyle _other)
		{
			if (_other == null) return;
			name = _other.name;
			normal = Copy(_other.normal);
			margin = Copy(_other.margin);
			fixedWidth = _other.fixedWidth; fixedHeight = _other.fixedHeight; alignment = _other.alignment;
		}
		static GUIStyleState Copy(GUIStyleState _s) { return _s == null ? new GUIStyleState() : new GUIStyleState(_s); }
		static RectOffset Copy(RectOffset _o) { return _o == null ? new RectOffset() : new RectOffset(_o.left, _o.right, _o.top, _o.bottom); }

		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}
}
