// Stand-in for Unity's engine: text alignment inside a rect. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
