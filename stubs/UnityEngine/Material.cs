// Stand-in for Unity's engine: a material (a colour; nothing is drawn). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }
		public Material(Material _source)
		{
			if (_source == null) return;
			name = _source.name;
			color = _source.color;
		}
	}
}
