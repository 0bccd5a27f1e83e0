using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

// Starts the program the way the example does, on a fresh world, and plays typed commands.
public static class HostPlay
{
	public static void Start(string scene = null)
	{
		Host.Reset();
		// Prefs persist between tests unless cleared here.
		PlayerPrefs.Clear();
		// the program's statics that outlive a scene: popup managers, scene data, settings
		PanelManager.managers.Clear();
		SceneManager.sharedManager.userData = null;
		PlayerInfo.sharedInstance.settings = new PlayerInfo.Settings();
		LanguageAsset.Instance.keys.Clear();
		LanguageAsset.Instance.values.Clear();
		ForgetTutorial();
		App42.DocumentStore.Reset();
		GameServer.Server.Reset();
		com.shephertz.app42.gaming.multiplayer.client.WarpClient.Reset();
		HostCommands.Start(scene);
	}

	// A new start of the program on the same saved world (prefs and server kept), as a second run of the example.
	public static void Restart()
	{
		// Prefs, document store and server are kept; only the host and the tutorial are renewed.
		Host.Reset();
		ForgetTutorial();
		HostCommands.Start();
	}

	// the names of the buttons a tutorial step leaves enabled
	public static string[] Allowed()
	{
		return Object.FindObjectsOfType<ALTEVEL.Button>().Where(b => b.gameObject.activeInHierarchy && b.uiItem.enabled).Select(b => b.name).ToArray();
	}

	// the server told a quest's cells (and the loot taken), as the client's SaveQuestProgress tells it
	public static void QuestProgress(string qid, JArray cells, JArray loot = null)
	{
		// The mode value is the string "5" here, unlike the number sent elsewhere.
		var input = new JObject { { "mode", new JArray(new JObject { { "val", "5" } }) },
			{ "pid", PlayerInfo.sharedInstance.playerId.ToString() }, { "qid", qid }, { "qInfo", cells } };
		if (loot != null) input["lootItems"] = loot;
		GameServer.Server.Run("requestUnityV1", new JObject { { "input", input } }.ToString());
	}

	// the tutorial's step is read from the prefs again
	static void ForgetTutorial()
	{
		// The private static "instance" is set to null, so the next Instance access builds a
		// manager that reads the prefs. A renamed field makes GetField return null and this line
		// throw.
		typeof(TutorialManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	// What a logged-in session of the stand-in server's player p1 holds: the cloud set up, the ids and
	// name saved, the tutorial behind.
	public static void LogIn()
	{
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
		PlayerInfo.sharedInstance.playerId = "p1";
		PlayerInfo.sharedInstance.userId = "u1";
		PlayerInfo.sharedInstance.userName = "hero";
		// The ids and name are saved before the tutorial is skipped.
		PlayerInfo.sharedInstance.Save();
		TutorialManager.Instance.SkipToStep(TutorialStep.State_Finished);
	}

	public static string Do(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands)
			HostCommands.Execute(c, output);
		return output.ToString();
	}
}
