// Stand-in for Unity's engine: coroutine yield instructions. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float _seconds) { seconds = _seconds; }
	}
	public class Coroutine : YieldInstruction
	{
		internal System.Collections.IEnumerator routine;
		internal MonoBehaviour owner;
		internal float waitUntil;
		internal bool done;
	}
}
