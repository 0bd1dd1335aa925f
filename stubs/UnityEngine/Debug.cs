// Stand-in for Unity's engine: the console log, printed as [log], [warn] and [error] lines. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object _msg) { Engine.Out.WriteLine("[log] " + _msg); }
		public static void LogWarning(object _msg) { Engine.Out.WriteLine("[warn] " + _msg); }
		public static void LogError(object _msg) { Engine.Out.WriteLine("[error] " + _msg); }
	}
}
