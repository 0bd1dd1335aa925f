// Stand-in for Unity's engine: the host's handle on the player loop (scene load, frames, messages, Instantiate, Destroy). Written for this project's callers; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Action> posted = new List<Action>();
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		const BindingFlags instanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static TextWriter Out = Console.Out;
		public static bool sceneLoaded { get; private set; }
		public static bool quitRequested;

		public static void Post(Action _action) { lock (posted) posted.Add(_action); }

		internal static void Register(GameObject _go) { objects.Add(_go); }

		static bool Runs(Component _c)
		{
			return sceneLoaded && !_c.destroyed && _c.owner.activeInHierarchy && !_c.owner.isAsset;
		}
		static bool Enabled(Component _c) { return !(_c is Behaviour) || ((Behaviour)_c).enabled; }

		public static List<T> FindObjects<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (GameObject g in objects.ToArray())
			{
				if (g.destroyed || g.isAsset) continue;
				if (g is T) l.Add(g as T);
				foreach (Component c in g.components) if (!c.destroyed && c is T) l.Add(c as T);
			}
			return l;
		}

		#region Components and serialised fields
		internal static Component AddComponent(GameObject _go, Type _type)
		{
			foreach (RequireComponent rc in _type.GetCustomAttributes(typeof(RequireComponent), true))
				if (_go.GetComponent(rc.m_Type0) == null) AddComponent(_go, rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(_type, true);
			c.owner = _go;
			_go.components.Add(c);
			FillSerialised(c, 0);
			if (Runs(c)) Wake(c);
			return c;
		}

		static bool IsSerialised(FieldInfo _f)
		{
			if (_f.IsStatic || _f.IsInitOnly || _f.IsNotSerialized) return false;
			return _f.IsPublic || _f.IsDefined(typeof(SerializeField), true);
		}
		static bool IsSerialisableClass(Type _t)
		{
			return _t.IsClass && !typeof(Object).IsAssignableFrom(_t) && !typeof(Delegate).IsAssignableFrom(_t) && _t.IsDefined(typeof(SerializableAttribute), false) && _t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}
		static bool IsList(Type _t) { return _t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>); }

		static IEnumerable<FieldInfo> Fields(Type _t, Type _stop)
		{
			for (Type t = _t; t != null && t != _stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(instanceAll)) yield return f;
		}

		// Serialised fields are never null, as in Unity: strings, arrays, lists and [Serializable] classes get a default instance.
		static void FillSerialised(object _o, int _depth)
		{
			if (_depth > 8 || _o == null) return;
			foreach (FieldInfo f in Fields(_o.GetType(), typeof(Component)))
			{
				if (!IsSerialised(f)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(_o);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t) || IsSerialisableClass(t)) v = Activator.CreateInstance(t, true);
					else continue;
					f.SetValue(_o, v);
				}
				if (IsSerialisableClass(t)) FillSerialised(v, _depth + 1);
			}
		}
		#endregion

		#region Life cycle
		static MethodInfo[] Methods(Type _t, string _name)
		{
			string key = _t.FullName + ":" + _name;
			MethodInfo[] m;
			if (methodCache.TryGetValue(key, out m)) return m;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = _t; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(instanceAll))
					if (mi.Name == _name && !mi.IsAbstract && !l.Exists(x => SameSignature(x, mi))) l.Add(mi);
			return methodCache[key] = l.ToArray();
		}
		static bool SameSignature(MethodInfo _a, MethodInfo _b)
		{
			ParameterInfo[] pa = _a.GetParameters(), pb = _b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}

		static MethodInfo Pick(MethodInfo[] _ms, object _arg, bool _hasArg)
		{
			if (_hasArg)
				foreach (MethodInfo m in _ms)
				{
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && (_arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(_arg))) return m;
				}
			foreach (MethodInfo m in _ms) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		static bool Call(Component _c, string _name, object _arg = null, bool _hasArg = false)
		{
			if (!(_c is MonoBehaviour)) return false;
			MethodInfo m = Pick(Methods(_c.GetType(), _name), _arg, _hasArg);
			if (m == null) return false;
			try
			{
				m.Invoke(_c, m.GetParameters().Length == 0 ? null : new[] { _arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(_c.GetType().Name + "." + _name + ": " + e.InnerException);
			}
			return true;
		}

		static void Wake(Component _c)
		{
			if (!_c.awoken)
			{
				_c.awoken = true;
				Call(_c, "Awake");
			}
			if (!_c.destroyed && Enabled(_c) && _c.owner.activeInHierarchy) Call(_c, "OnEnable");
		}

		internal static void SendMessage(GameObject _go, string _method, object _value, bool _hasArg, SendMessageOptions _options)
		{
			bool received = false;
			foreach (Component c in _go.components.ToArray())
				if (!c.destroyed && Call(c, _method, _value, _hasArg)) received = true;
			if (!received && _options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + _method + " has no receiver!");
		}

		static void ForHierarchy(GameObject _go, Action<Component> _a)
		{
			foreach (Component c in _go.components.ToArray()) _a(c);
			foreach (Transform t in _go.transform.children.ToArray()) if (t.gameObject.activeSelf) ForHierarchy(t.gameObject, _a);
		}

		internal static void OnActiveChanged(GameObject _go, bool _wasActive)
		{
			bool now = _go.activeInHierarchy;
			if (!sceneLoaded || _go.isAsset || now == _wasActive) return;
			if (now) ForHierarchy(_go, c => { if (Runs(c)) Wake(c); });
			else
			{
				ForHierarchy(_go, c => { if (c.awoken && Enabled(c)) Call(c, "OnDisable"); });
				coroutines.RemoveAll(co => co.owner.owner == _go || co.owner.transform.IsChildOf(_go.transform));
			}
		}

		internal static void OnEnabledChanged(Behaviour _b)
		{
			if (!Runs(_b)) return;
			if (_b.enabled) Wake(_b);
			else if (_b.awoken) Call(_b, "OnDisable");
		}

		// Loads the scene the host built: Awake then OnEnable on every active component, in creation order.
		public static void LoadScene()
		{
			sceneLoaded = true;
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray())
					if (Runs(c)) Wake(c);
		}

		static void ForEachRunning(Action<Component> _a)
		{
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray())
					if (Runs(c) && Enabled(c)) _a(c);
		}

		// One frame: posted calls, pending Starts, FixedUpdate, Update, engine ticks, coroutines, LateUpdate, OnGUI, destroys.
		public static void Frame()
		{
			Action[] todo;
			lock (posted) { todo = posted.ToArray(); posted.Clear(); }
			foreach (Action a in todo) a();
			ForEachRunning(c => { if (!c.started) { c.started = true; Call(c, "Start"); } });
			// FixedUpdate runs exactly once per frame here, over the same Time.deltaTime as
			// Update, unlike Unity, which runs it zero or more times per frame on its own fixed
			// timestep.
			ForEachRunning(c => { if (c.started) Call(c, "FixedUpdate"); });
			ForEachRunning(c => { if (c.started) Call(c, "Update"); });
			ForEachRunning(c => c.EngineFrame());
			RunCoroutines();
			ForEachRunning(c => { if (c.started) Call(c, "LateUpdate"); });
			GUI.BeginFrame();
			// OnGUI is called once per frame with no event phases here, unlike Unity, which calls
			// it several times per frame, once for each layout, repaint and input event.
			ForEachRunning(c => { if (c.started) Call(c, "OnGUI"); });
			GUI.EndFrame();
			RunDestroys();
			Input.EndFrame();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			Coroutine co = new Coroutine { routine = _routine, owner = _owner };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour _owner) { coroutines.RemoveAll(c => c.owner == _owner); }

		static void Step(Coroutine _co)
		{
			bool more;
			try { more = _co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError("Coroutine: " + e); more = false; }
			if (!more) { _co.done = true; return; }
			object y = _co.routine.Current;
			// Only WaitForSeconds delays a coroutine here, and any other yielded value resumes it
			// on the next frame, whereas Unity holds a coroutine that yields another Coroutine
			// until that one finishes.
			if (y is WaitForSeconds) _co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
		}
		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.owner.activeInHierarchy) { co.done = true; continue; }
				if (Time.time + 1e-4f < co.waitUntil) continue;
				co.waitUntil = 0;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
		#endregion

		#region Destroy
		internal static void QueueDestroy(Object _o, float _t) { destroyQueue.Add(new KeyValuePair<Object, float>(_o, Time.time + _t)); }

		static void RunDestroys()
		{
			foreach (var e in destroyQueue.ToArray())
			{
				if (e.Value > Time.time + 1e-4f) continue;
				destroyQueue.Remove(e);
				DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object _o)
		{
			if (_o.destroyed) return;
			if (_o is GameObject)
			{
				GameObject g = (GameObject)_o;
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				bool wasActive = g.activeInHierarchy;
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, wasActive);
				g.destroyed = true;
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (_o is Component)
			{
				// Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
				// to destroy a Transform and logs an error instead.
				if (_o is Transform) { DestroyNow(((Component)_o).owner); return; }
				Component c = (Component)_o;
				DestroyComponent(c, c.owner.activeInHierarchy);
				c.owner.components.Remove(c);
			}
			else _o.destroyed = true;
		}

		static void DestroyComponent(Component _c, bool _active)
		{
			if (_c.destroyed) return;
			if (sceneLoaded && _c.awoken && _active && Enabled(_c)) Call(_c, "OnDisable");
			if (sceneLoaded && _c.awoken) Call(_c, "OnDestroy");
			_c.destroyed = true;
			if (_c is MonoBehaviour) StopCoroutines((MonoBehaviour)_c);
		}
		#endregion

		#region Instantiate
		/// <summary>
		/// Passing a Component here fails on the cast to GameObject, unlike Unity, which clones the
		/// component's GameObject and returns the copied component.
		/// </summary>
		internal static Object Instantiate(Object _original)
		{
			// The game only instantiates prefabs (GameObjects).
			GameObject src = (GameObject)_original;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneHierarchy(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (var kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			foreach (var kv in map)
				if (kv.Key is Component) ((Component)kv.Value).EngineCloned((Component)kv.Key);
			if (sceneLoaded && copy.activeInHierarchy) ForHierarchy(copy, c => { if (Runs(c)) Wake(c); });
			return copy;
		}

		static GameObject CloneHierarchy(GameObject _src, Transform _parent, Dictionary<object, object> _map)
		{
			GameObject g = new GameObject(_src.name);
			g.layer = _src.layer;
			g.tag = _src.tag;
			g.activeSelfFlag = _src.activeSelfFlag;
			_map[_src] = g;
			Transform t = g.transform;
			_map[_src.transform] = t;
			t.parentT = _parent;
			if (_parent != null) _parent.children.Add(t);
			t.localPosition = _src.transform.localPosition;
			t.localRotation = _src.transform.localRotation;
			t.localScale = _src.transform.localScale;
			foreach (Component c in _src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = g;
				if (c is Behaviour) ((Behaviour)n).SetEnabledSilently(((Behaviour)c).enabled);
				g.components.Add(n);
				_map[c] = n;
			}
			foreach (Transform child in _src.transform.children) CloneHierarchy(child.gameObject, t, _map);
			return g;
		}

		// Serialised fields are copied; the engine's own components copy all their fields. References into the prefab point to the clone.
		static void CopyFields(Component _src, Component _dst, Dictionary<object, object> _map)
		{
			bool engineType = _src.GetType().Assembly == typeof(Engine).Assembly;
			foreach (FieldInfo f in Fields(_src.GetType(), typeof(Component)))
			{
				if (f.IsStatic || f.IsInitOnly || !(engineType || IsSerialised(f))) continue;
				f.SetValue(_dst, CopyValue(f.GetValue(_src), _map, 0));
			}
			FillSerialised(_dst, 0);
		}

		static object CopyValue(object _v, Dictionary<object, object> _map, int _depth)
		{
			if (_v == null) return null;
			object mapped;
			if (_v is Object) return _map.TryGetValue(_v, out mapped) ? mapped : _v;
			Type t = _v.GetType();
			if (_depth > 8 || t.IsPrimitive || t.IsEnum || _v is string) return _v;
			if (t.IsArray)
			{
				Array a = (Array)_v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), _map, _depth + 1), i);
				return n;
			}
			if (IsList(t))
			{
				IList l = (IList)_v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(CopyValue(e, _map, _depth + 1));
				return n;
			}
			if (IsSerialisableClass(t))
			{
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in Fields(t, null))
					if (!f.IsStatic && !f.IsInitOnly) f.SetValue(n, IsSerialised(f) ? CopyValue(f.GetValue(_v), _map, _depth + 1) : f.GetValue(_v));
				return n;
			}
			return _v;
		}
		#endregion
	}
}
