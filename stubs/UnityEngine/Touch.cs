// Stand-in for Unity's engine: one finger on the touch screen. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}
