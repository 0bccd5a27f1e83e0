using Xunit;
using UnityEngine;

// The stand-in's player "p1" (or the one named) at the Map, past the tutorial (the server's state set as the test says); a chamber entered as its Map/city button does.
public static class ChamberPlay
{
	public static string Enter(string chamber, string player = "p1", System.Action server = null)
	{
		R.InputEnabled = true; // static input locks as a fresh process has them
		HostPlay.Start("Map");
		tk2dUIManager.Instance.InputEnabled = true;
		// what the boot scene leaves behind (kept on load): the load panel, the cloud, the player
		if (UILoadPanel.Current == null || !UILoadPanel.Current) new GameObject("UILoadPanel").AddComponent<UILoadPanel>();
		HostPlay.LogIn();
		PlayerInfo.sharedInstance.playerId = player;
		if (server != null) server();
		Until("Map");
		HostPlay.Do("sec 1", "tap bt_heal_ok", "sec 1"); // the Map's own start runs (its heal popup, dismissed) before the player leaves it
		Chamber.EnterChamber(chamber);
		Until(chamber);
		return HostPlay.Do("wait 10", "screen");
	}

	/// <summary>Runs frames until the chamber is the current one (at most 10 s).</summary>
	public static void Until(string chamber)
	{
		for (int i = 0; i < 300 && Chamber.CurrentChamberID != chamber; i++) HostPlay.Do("wait");
		Assert.Equal(chamber, Chamber.CurrentChamberID);
	}

	/// <summary>The chamber is being entered, or is the current one.</summary>
	public static bool Entering(string chamber) { return Chamber.GoingToChamberID == chamber || Chamber.CurrentChamberID == chamber; }

	public static Newtonsoft.Json.Linq.JObject Player() { return App42.DocumentStore.Get("game_db", "players", "p1"); }
}
