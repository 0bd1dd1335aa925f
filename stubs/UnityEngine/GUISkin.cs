// Stand-in for Unity's engine: a set of GUI styles. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle("label"), button = new GUIStyle("button"), box = new GUIStyle("box"),
			window = new GUIStyle("window"), horizontalSlider = new GUIStyle("horizontalslider"),
			horizontalSliderThumb = new GUIStyle("horizontalsliderthumb");
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string _name)
		{
			foreach (GUIStyle s in new[] { label, button, box, window, horizontalSlider, horizontalSliderThumb })
				if (s != null && string.Equals(s.name, _name, StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, _name, StringComparison.OrdinalIgnoreCase)) return s;
			Debug.LogWarning("Unable to find style '" + _name + "' in skin '" + name + "'");
			return GUIStyle.none;
		}
	}
}
