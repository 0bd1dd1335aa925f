// Stand-in for Unity's engine: static access to a "Java" class (the C# class of the same full name). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(FindClass(_className), null) { }
	}
}
