// Stand-in for Unity's engine: the scene object that holds components. Written for this project's callers; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		bool asset;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name, params Type[] _components)
		{
			name = _name;
			Engine.Register(this);
			AddComponent(typeof(Transform));
			foreach (Type t in _components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		// Prefabs are objects marked as assets: they never run, and Instantiate clones them.
		public bool isAsset
		{
			get { return asset || (transform.parent != null && transform.parent.gameObject.isAsset); }
			set { asset = value; }
		}

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool _value)
		{
			if (_value == activeSelfFlag) return;
			bool before = activeInHierarchy;
			activeSelfFlag = _value;
			Engine.OnActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type _type) { return Engine.AddComponent(this, _type); }

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type _type)
		{
			foreach (Component c in components) if (!c.destroyed && _type.IsInstanceOfType(c)) return c;
			return null;
		}
		/// <summary>
		/// Inactive objects are searched too here, while Unity by default skips components on
		/// inactive GameObjects.
		/// </summary>
		public T GetComponentInParent<T>() where T : class
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public void SendMessage(string _method) { Engine.SendMessage(this, _method, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _method, object _value) { Engine.SendMessage(this, _method, _value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _method, SendMessageOptions _options) { Engine.SendMessage(this, _method, null, false, _options); }
		public void SendMessage(string _method, object _value, SendMessageOptions _options) { Engine.SendMessage(this, _method, _value, true, _options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>
		/// Matches the exact name only, whereas Unity's Find also accepts a hierarchy path with '/'
		/// separators.
		/// </summary>
		public static GameObject Find(string _name)
		{
			foreach (GameObject g in Engine.objects)
				if (!g.destroyed && !g.isAsset && g.activeInHierarchy && g.name == _name) return g;
			return null;
		}
	}
}
