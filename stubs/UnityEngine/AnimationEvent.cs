// Stand-in for Unity's engine: the data an animation event hands to its method. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationEvent
	{
		public string stringParameter = "";
		public int intParameter;
		public float floatParameter;
		public string functionName = "";
		public Object objectReferenceParameter;

		public AnimationEvent() { }
	}
}
