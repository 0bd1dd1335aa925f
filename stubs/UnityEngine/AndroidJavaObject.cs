// Stand-in for Unity's engine: the Android bridge; the "Java" class is the C# class of the same full name, called by reflection. Written for this project's callers; not Unity's code.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal Type type;
		internal object instance;

		const BindingFlags staticAll = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		const BindingFlags instanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Creates the C# class whose full name is _className, with the constructor that fits _args.
		public AndroidJavaObject(string _className, params object[] _args)
		{
			type = FindClass(_className);
			object[] args = Unwrap(_args);
			ConstructorInfo ctor = (ConstructorInfo)Fit(type.GetConstructors(instanceAll), args);
			if (ctor == null) throw new MissingMethodException("AndroidJavaObject: no constructor of " + _className + " fits " + args.Length + " argument(s)");
			instance = Invoke(ctor, null, args);
		}
		internal AndroidJavaObject(Type _type, object _instance) { type = _type; instance = _instance; }

		public void Call(string _method, params object[] _args) { CallMethod(_method, _args); }
		public T Call<T>(string _method, params object[] _args) { return Convert<T>(CallMethod(_method, _args)); }

		// A static field or property of the class.
		public T GetStatic<T>(string _field)
		{
			FieldInfo f = type.GetField(_field, staticAll);
			if (f != null) return Convert<T>(f.GetValue(null));
			PropertyInfo p = type.GetProperty(_field, staticAll);
			if (p != null) return Convert<T>(p.GetValue(null, null));
			throw new MissingFieldException("AndroidJavaObject: " + type.FullName + " has no static field " + _field);
		}

		public void Dispose() { }

		object CallMethod(string _method, object[] _args)
		{
			object[] args = Unwrap(_args);
			MethodInfo m = (MethodInfo)Fit(Array.FindAll(type.GetMethods(instanceAll), x => x.Name == _method), args);
			if (m == null) throw new MissingMethodException("AndroidJavaObject: no method " + type.FullName + "." + _method + " fits " + args.Length + " argument(s)");
			if (instance == null) throw new InvalidOperationException("AndroidJavaObject: " + type.FullName + "." + _method + " needs an instance");
			return Invoke(m, instance, args);
		}

		static object Invoke(MethodBase _m, object _target, object[] _args)
		{
			try { return _m is ConstructorInfo ? ((ConstructorInfo)_m).Invoke(_args) : _m.Invoke(_target, _args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		static T Convert<T>(object _value)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return _value == null ? default(T) : (T)(object)(_value as AndroidJavaObject ?? new AndroidJavaObject(_value.GetType(), _value));
			if (_value == null) return default(T);
			if (_value is T) return (T)_value;
			return (T)System.Convert.ChangeType(_value, typeof(T));
		}

		static object[] Unwrap(object[] _args)
		{
			if (_args == null) return new object[] { null };
			object[] r = new object[_args.Length];
			for (int i = 0; i < r.Length; i++) r[i] = _args[i] is AndroidJavaObject ? ((AndroidJavaObject)_args[i]).instance : _args[i];
			return r;
		}

		// The first method or constructor whose parameters take the arguments (null fits any reference type).
		static MethodBase Fit(MethodBase[] _candidates, object[] _args)
		{
			foreach (MethodBase m in _candidates)
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length != _args.Length) continue;
				bool ok = true;
				for (int i = 0; i < p.Length && ok; i++)
					ok = _args[i] == null ? !p[i].ParameterType.IsValueType || Nullable.GetUnderlyingType(p[i].ParameterType) != null : p[i].ParameterType.IsInstanceOfType(_args[i]);
				if (ok) return m;
			}
			return null;
		}

		// Types are looked up by full name in every loaded assembly.
		internal static Type FindClass(string _className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(_className, false);
				if (t != null) return t;
			}
			throw new TypeLoadException("AndroidJavaObject: class " + _className + " not found");
		}
	}
}
