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
		public static string GetString(string _key) { string v; return Values.TryGetValue(_key, out v) ? v : ""; }
		/// <summary>
		/// Writes the file on every set, whereas Unity holds changes in memory until Save or quit.
		/// </summary>
		public static void SetString(string _key, string _value) { Values[_key] = _value; Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
