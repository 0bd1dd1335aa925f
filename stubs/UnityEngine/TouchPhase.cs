// Stand-in for Unity's engine: the phase of a touch. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
