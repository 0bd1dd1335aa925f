// Stand-in for Unity's engine: texture pixel formats. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
}
