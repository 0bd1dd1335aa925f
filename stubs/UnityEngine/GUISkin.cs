// Stand-in for Unity's engine: a set of GUI styles. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle("label"), window = new GUIStyle("window");
	}
}
