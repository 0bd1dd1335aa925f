// Stand-in for Unity's engine: a box collider (center and size in the object's local space) for Physics.Raycast. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}
}
