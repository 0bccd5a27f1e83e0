// Stand-in for UnityEngine.PlayerPrefs: kept in memory, read from and written by Save() to the file
// PlayerPrefs.json under Application.persistentDataPath, so that they last from one run to the next.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static bool loaded;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (!loaded && File.Exists(FilePath))
					foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
						prefs[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
				loaded = true;
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void Save() { File.WriteAllText(FilePath, JObject.FromObject(Prefs).ToString()); }
		/// <summary>Stand-in only: forgets every key, without reading or writing the file (tests).</summary>
		public static void Clear() { prefs.Clear(); loaded = true; }
	}
}
