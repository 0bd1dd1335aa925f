// Stand-in for Unity's engine: a projector (nothing is drawn; it holds a material). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
		public Material material;
		public int ignoreLayers;
	}
}
