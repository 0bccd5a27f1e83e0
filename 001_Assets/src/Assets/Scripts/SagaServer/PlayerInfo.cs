/*
 * Holds the player's identity, login and settings in one shared instance and keeps them in
 * PlayerPrefs. Save writes the ids, name, password, each setting and the client info string. Load
 * reads them back, falling back to defaults for missing keys. Reset clears identity, restores
 * default settings and client info, then saves. Static fields keep the offset to the server clock
 * and the moment the statics were set up.
 */
using System;
using UnityEngine;
using Saga.Security;

public class PlayerInfo
{
	public class Settings
	{
		public bool musicOn = true;
		public bool sfxOn = true;
		public bool autoFight;
		public bool autoSkip;
		public int speed;
	}

	public static readonly PlayerInfo sharedInstance = new PlayerInfo();

	/// <summary>
	/// Zero until something measures it, so until then GetServerTime returns the local clock.
	/// </summary>
	public static TimeSpan timeDifference = TimeSpan.Zero;
	/// <summary>
	/// Set once, when the class's static fields are initialized, not on each session.
	/// </summary>
	public static DateTime timeInitial = DateTime.Now;

	// Server time: the local clock less the difference measured by RequestTime.
	public static DateTime GetServerTime()
	{
		return DateTime.Now - timeDifference;
	}

	public string BuildVersion = "1.0.0";
	public SafeString playerId;
	public SafeString userId;
	public SafeString userName;
	public SafeString userPass;
	public SafeString deviceName;
	public Settings settings = new Settings();
	public SafeString facebookId;

	// battle speeds: slow, normal, fast (settings.speed -1, 0, 1)
	public float[] battleTimeScales = new float[] { 0.5f, 1f, 2f };

	public float getTimeScale()
	{
		// Example: speed -1 gives index 0, a 0.5 scale. Any speed above 1 clamps to index 2, and
		// any below -1 clamps to index 0.
		return battleTimeScales[Mathf.Clamp(settings.speed + 1, 0, battleTimeScales.Length - 1)];
	}
	public ClientInfo clientInfo = new ClientInfo();

	/// <summary>
	/// Private, so sharedInstance is the only instance, and it starts cleared with the device id as
	/// deviceName.
	/// </summary>
	PlayerInfo()
	{
		Clear();
	}

	public bool isUserInfoValid()
	{
		return !string.IsNullOrEmpty(userName);
	}

	public void Clear()
	{
		// Only identity is reset here: settings, clientInfo and facebookId keep their values.
		playerId = string.Empty;
		userId = string.Empty;
		userName = string.Empty;
		userPass = string.Empty;
		deviceName = SystemInfo.deviceUniqueIdentifier;
	}

	public void Reset()
	{
		Clear();
		settings = new Settings();
		clientInfo = new ClientInfo();
		Save();
	}

	public void Save()
	{
		// deviceName and facebookId are not saved; the booleans below are stored as 1 or 0 and the
		// client info as its string form.
		PlayerPrefs.SetString("playerId", playerId);
		PlayerPrefs.SetString("userId", userId);
		PlayerPrefs.SetString("userName", userName);
		PlayerPrefs.SetString("userPass", userPass);
		PlayerPrefs.SetInt("musicOn", settings.musicOn ? 1 : 0);
		PlayerPrefs.SetInt("sfxOn", settings.sfxOn ? 1 : 0);
		PlayerPrefs.SetInt("autoFight", settings.autoFight ? 1 : 0);
		PlayerPrefs.SetInt("autoSkip", settings.autoSkip ? 1 : 0);
		PlayerPrefs.SetInt("speed", settings.speed);
		PlayerPrefs.SetString("clientInfo", clientInfo.ToString());
		PlayerPrefs.Save();
	}

	public void Load()
	{
		playerId = PlayerPrefs.GetString("playerId", string.Empty);
		userId = PlayerPrefs.GetString("userId", string.Empty);
		userName = PlayerPrefs.GetString("userName", string.Empty);
		userPass = PlayerPrefs.GetString("userPass", string.Empty);
		// Missing keys default to music and effects on, both automation flags off and speed 0, the
		// normal scale.
		settings.musicOn = PlayerPrefs.GetInt("musicOn", 1) != 0;
		settings.sfxOn = PlayerPrefs.GetInt("sfxOn", 1) != 0;
		settings.autoFight = PlayerPrefs.GetInt("autoFight", 0) != 0;
		settings.autoSkip = PlayerPrefs.GetInt("autoSkip", 0) != 0;
		settings.speed = PlayerPrefs.GetInt("speed", 0);
		// A fresh ClientInfo is kept when nothing was saved, so no earlier client state survives a
		// Load.
		clientInfo = new ClientInfo();
		string saved = PlayerPrefs.GetString("clientInfo", string.Empty);
		if (!string.IsNullOrEmpty(saved))
			clientInfo.Parse(saved);
	}
}
