// Stand-in for Unity's engine: game time on a fixed step of 1/30 s. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public static class Time
	{
		public const float step = 1f / 30f;
		public static float deltaTime { get { return step * timeScale; } }
		public static float fixedDeltaTime { get { return step; } }
		public static float timeScale = 1f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
