// Stand-in for Unity's engine: the screen's size. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static void SetResolution(int _width, int _height, bool _fullscreen) { width = _width; height = _height; }
	}
}
