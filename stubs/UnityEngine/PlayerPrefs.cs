// Stand-in for UnityEngine.PlayerPrefs: kept in memory for the process.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void Save() { }
		/// <summary>Stand-in only: forgets every key (tests).</summary>
		public static void Clear() { prefs.Clear(); }
	}
}
