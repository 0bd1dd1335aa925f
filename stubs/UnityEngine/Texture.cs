// Stand-in for Unity's engine: the base of textures. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
}
