// Stand-in for Unity's engine: Resources.Load of files under the output's Resources folder. Written for this project's callers; not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string _path) { return Load(_path, typeof(Object)); }
		public static Object Load(string _path, Type _type)
		{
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
		public TextAsset(byte[] _bytes) { bytes = _bytes; }
	}
}
