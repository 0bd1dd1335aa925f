// Stand-in for Unity's engine: Resources.Load from assets the host registers, else files under the output's Resources folder. Written for this project's callers; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static void Register(string _path, Object _asset) { registered[_path] = _asset; }

		public static Object Load(string _path) { return Load(_path, typeof(Object)); }
		public static T Load<T>(string _path) where T : Object { return Load(_path, typeof(T)) as T; }
		public static Object Load(string _path, Type _type)
		{
			Object o;
			if (registered.TryGetValue(_path, out o) && _type.IsInstanceOfType(o)) return o;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(_path) ?? "");
			if (!_type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(_path) + ".*"))
				return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(_path) };
			return null;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public TextAsset(byte[] _bytes) { bytes = _bytes; }
	}
}
