// Stand-in for Unity's engine: the seeded random generator. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rnd = new System.Random(0);
		public static int seed { set { rnd = new System.Random(value); } }
		public static void InitState(int _seed) { seed = _seed; }
		public static int Range(int _min, int _max) { return _max <= _min ? _min : rnd.Next(_min, _max); }
		public static float Range(float _min, float _max) { return _min + (float)rnd.NextDouble() * (_max - _min); }
	}
}
