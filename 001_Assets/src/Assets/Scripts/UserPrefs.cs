/*
 * Wraps PlayerPrefs with typed accessors keyed by each UserPrefsKey's enum name. Every setter
 * saves at once. For a missing key the getters return 0, an empty string or false. Longs are
 * stored as decimal strings and bools as ints 1 or 0.
 */
using System;
using UnityEngine;

/// <summary>The game's local state kept in PlayerPrefs under the UserPrefsKey names.</summary>
public static class UserPrefs
{
	public static bool HasKey(UserPrefsKey key) { return PlayerPrefs.HasKey(key.ToString()); }
	public static void RemoveKey(UserPrefsKey key) { PlayerPrefs.DeleteKey(key.ToString()); }
	public static string GetStringByKey(UserPrefsKey key) { return PlayerPrefs.GetString(key.ToString()); }
	public static void SetStringWithKey(UserPrefsKey key, string value) { PlayerPrefs.SetString(key.ToString(), value); PlayerPrefs.Save(); }
	public static int GetIntByKey(UserPrefsKey key) { return PlayerPrefs.GetInt(key.ToString()); }
	public static void SetIntWithKey(UserPrefsKey key, int value) { PlayerPrefs.SetInt(key.ToString(), value); PlayerPrefs.Save(); }
	public static bool GetBoolWithKey(UserPrefsKey key) { return GetIntByKey(key) != 0; }
	public static void SetBoolWithKey(UserPrefsKey key, bool value) { SetIntWithKey(key, value ? 1 : 0); }
	/// <summary>
	/// A missing or non-numeric stored string reads as 0.
	/// </summary>
	public static long GetLongByKey(UserPrefsKey key) { long v; return long.TryParse(GetStringByKey(key), out v) ? v : 0; }
	public static void SetLongWithKey(UserPrefsKey key, long value) { SetStringWithKey(key, value.ToString()); }

	/// <summary>Forgets every key (a new player starts over).</summary>
	public static void rewind()
	{
		// Only keys named in UserPrefsKey are deleted; other PlayerPrefs entries stay.
		foreach (UserPrefsKey key in Enum.GetValues(typeof(UserPrefsKey)))
			PlayerPrefs.DeleteKey(key.ToString());
		PlayerPrefs.Save();
	}
}
