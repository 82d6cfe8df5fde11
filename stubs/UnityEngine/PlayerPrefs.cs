// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath
// (written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;
		static string s_Path;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// フォルダが変わったら読み直す
		static Store Data
		{
			get
			{
				string path = FilePath;
				if (s_Store == null || s_Path != path)
				{
					s_Path = path;
					s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return s_Store;
			}
		}

		internal static void Unload() { s_Store = null; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
			Save();
		}

		static void Set<T>(Dictionary<string, T> table, string key, T value)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
			table[key] = value;
			// Every set or delete writes the whole file at once, while Unity keeps changes in
			// memory until Save or quit.
			Save();
		}

		public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
		public static void SetString(string key, string value) { Set(Data.strings, key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
	}
}
