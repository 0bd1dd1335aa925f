// Stand-in for Unity's engine: the base of everything attached to a GameObject. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(Type _type) { return owner.GetComponent(_type); }

		public void SendMessage(string _method) { owner.SendMessage(_method); }

		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }

		// Engine hooks for the stand-in's own components: a per-frame tick and a call after Instantiate copied the fields.
		protected internal virtual void EngineFrame() { }
		protected internal virtual void EngineCloned(Component _source) { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				Engine.OnEnabledChanged(this);
			}
		}
		internal void SetEnabledSilently(bool _value) { isEnabled = _value; }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(System.Collections.IEnumerator _routine) { return Engine.StartCoroutine(this, _routine); }
		public static void print(object _msg) { Debug.Log(_msg); }
	}
}
