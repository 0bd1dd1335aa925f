// Stand-in for Unity's engine: the base of renderers (nothing is drawn; it holds materials). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_Material;
		bool m_Own;	// m_Material is this renderer's own instance

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// The first get copies the shared material into this renderer's own instance; a set material is the renderer's own.
		public Material material
		{
			get
			{
				if (!m_Own && m_Material != null) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
				m_Own = true;
				return m_Material;
			}
			set { m_Material = value; m_Own = true; }
		}

		protected internal override void EngineCloned(Component _source) { m_Own = false; }
	}
}
