// Stand-in for Unity's engine: a sound clip (a name and a length; there are no samples). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;

		public static AudioClip Create(string _name, float _length) { return new AudioClip { name = _name, length = _length }; }
	}
}
