// Stand-in for Unity's engine: the base of colliders (only enabled matters here). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
}
