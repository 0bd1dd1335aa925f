// Stand-in for Unity's engine: a texture a camera renders into (no pixels here). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int _width, int _height, int _depth) { width = _width; height = _height; }
		public void Release() { if (active == this) active = null; }
	}
}
