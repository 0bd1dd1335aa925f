// Stand-in for Unity's engine: the base of all engine objects. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal int id = nextId++;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value ?? ""; } }

		public static void Destroy(Object _obj) { if (_obj != null) Engine.QueueDestroy(_obj, 0f); }
		/// <summary>
		/// A no-op here, whereas Unity keeps the object alive through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object _obj) { }

		public static T Instantiate<T>(T _original) where T : Object { return (T)Engine.Instantiate(_original); }

		static bool IsNull(Object _o) { return ReferenceEquals(_o, null) || _o.destroyed; }
		public static bool operator ==(Object _a, Object _b)
		{
			bool an = IsNull(_a), bn = IsNull(_b);
			if (an || bn) return an && bn;
			return ReferenceEquals(_a, _b);
		}
		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return !IsNull(_o); }
		public override bool Equals(object _o) { return _o is Object ? this == (Object)_o : (_o == null && destroyed); }
		public override int GetHashCode() { return id; }
		/// <summary>
		/// Uses the short type name, giving "Cube (GameObject)" where Unity prints "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
