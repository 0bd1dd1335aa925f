// Stand-in for Unity's engine: the look of a GUI style in one state. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		public GUIStyleState() { }
		internal GUIStyleState(GUIStyleState _other) { background = _other.background; textColor = _other.textColor; }
	}
}
