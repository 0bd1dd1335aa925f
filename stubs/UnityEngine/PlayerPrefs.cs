// Stand-in for Unity's engine: PlayerPrefs kept in a file in the data folder. Written for this project's callers; not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string _key) { return Values.ContainsKey(_key); }
		public static string GetString(string _key) { return GetString(_key, ""); }
		public static string GetString(string _key, string _default) { string v; return Values.TryGetValue(_key, out v) ? v : _default; }
		public static void SetString(string _key, string _value) { Values[_key] = _value; Save(); }
		public static int GetInt(string _key, int _default = 0) { int v; return int.TryParse(GetString(_key, null), out v) ? v : _default; }
		public static void SetInt(string _key, int _value) { SetString(_key, _value.ToString()); }
		public static float GetFloat(string _key, float _default = 0) { float v; return float.TryParse(GetString(_key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : _default; }
		public static void SetFloat(string _key, float _value) { SetString(_key, _value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void DeleteKey(string _key) { Values.Remove(_key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
