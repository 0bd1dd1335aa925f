// Stand-in for Unity's engine: what a raycast hit. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}
}
