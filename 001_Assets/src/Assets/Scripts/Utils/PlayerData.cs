/*
 * Copies one player's fields to and from a room property dictionary. getProperties reads a slot's
 * keys and setProperties writes them. Both build names through Key, so a slot that is written
 * reads back into the same fields.
 */
using System.Collections.Generic;

/// <summary>A PvP player as kept in the AppWarp room properties (keys id1/name1/... for the host's slot, id2/... for the other).</summary>
[System.Serializable]
public class PlayerData
{
	public string playerId, playerName, playerAvatar, userName;
	public int playerLevel;
	public bool isHost, isReady;

	static string Key(string name, bool first) { return name + (first ? "1" : "2"); }

	/// <summary>
	/// Returns null for a null map or a missing key, and the readers below turn that into defaults.
	/// </summary>
	static object Get(Dictionary<string, object> props, string key) { object v; return props != null && props.TryGetValue(key, out v) ? v : null; }

	public void getProperties(Dictionary<string, object> props, bool first)
	{
		// Convert.ToString of null gives an empty string, and the ?? defaults below give level 0
		// and false flags, so an absent slot yields an empty player.
		playerId = System.Convert.ToString(Get(props, Key("id", first)));
		playerName = System.Convert.ToString(Get(props, Key("name", first)));
		playerAvatar = System.Convert.ToString(Get(props, Key("avater", first)));
		playerLevel = System.Convert.ToInt32(Get(props, Key("level", first)) ?? 0);
		isReady = System.Convert.ToBoolean(Get(props, Key("ready", first)) ?? false);
		isHost = System.Convert.ToBoolean(Get(props, Key("host", first)) ?? false);
		userName = System.Convert.ToString(Get(props, Key("uname", first)));
	}

	public void setProperties(ref Dictionary<string, object> props, bool first)
	{
		if (props == null) props = new Dictionary<string, object>();
		// Null strings are written as a single space, so they read back as " " rather than empty.
		// Example: with first false and playerLevel 7, this stores level2 = 7.
		props[Key("id", first)] = playerId ?? " ";
		props[Key("name", first)] = playerName ?? " ";
		props[Key("avater", first)] = playerAvatar ?? " ";
		props[Key("level", first)] = playerLevel;
		props[Key("ready", first)] = isReady;
		props[Key("host", first)] = isHost;
		props[Key("uname", first)] = userName ?? " ";
	}
}
