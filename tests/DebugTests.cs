/*
 * Drives the developer tools through the host's typed commands. It covers the debug console's flag
 * toggle, built-in commands and scene-specific functions, its tab pages, and the win command
 * inside a battle. It also stores, lists, reopens and removes battle replays in the cloud document
 * store, and checks the analytics node that logs an event once per key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The developers' tools: the debug console, the battle replays, the analytics.
[Collection("Host")]
public class DebugTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so this constructor restarts the program in the
	/// JSON scene and sets up the cloud before every test. The Collection attribute keeps these
	/// tests from running in parallel with the other host classes.
	/// </summary>
	public DebugTests()
	{
		HostPlay.Start("TestJSONUseage");
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
	}

	[Fact]
	public void ConsoleTogglesFlagsAndRunsItsCommandsOrTheCurrentScenesFunctions()
	{
		// The flag is read before the tap and compared after it, so the check holds whichever
		// state the flag started in.
		bool debug = GameConsole.isDebugOn;
		HostPlay.Do("console", "wait 10", "tap debug");
		Assert.NotEqual(debug, GameConsole.isDebugOn);
		Assert.True(GameConsole.Instance.Visible);

		// execute returns the command's text result; tutorial off is expected both to answer with
		// the step name and to move the tutorial to that step.
		Assert.Equal("State_Finished", GameConsole.Instance.execute("tutorial off"));
		Assert.Equal(TutorialStep.State_Finished, TutorialManager.Instance.CurrentStep);
		Assert.Equal("unknown command: nothing", GameConsole.Instance.execute("nothing"));

		// a scene's own console functions: the test scene of TestAssetBundles answers `load`
		HostPlay.Do("console scene TestAssetBundles", "wait 30");
		Assert.Equal("TestAssetBundles", Application.loadedLevelName);
		// The scene's load function answers with an empty string, and the scene object then
		// carries two BattlePackLoader components.
		Assert.Equal("", GameConsole.Instance.execute("load 3"));
		Assert.Equal(2, Host.FindObject("TestAssetBundles").GetComponents<BattlePackLoader>().Length);
		Assert.NotNull(Host.FindObject("DebugConsole"));
		// each load opens the placeholder bundle the scene points at and spawns its main asset
		HostPlay.Do("wait 5");
		// Instantiated objects get Unity's (Clone) suffix, which is how the two spawned assets are
		// counted after five more waits.
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "dead_forest_swamp(Clone)"));
	}

	[Fact]
	public void TheConsoleTabsShowTheirPages()
	{
		HostPlay.Do("console", "wait 10", "tap tab1", "wait 2");
		Assert.False(Host.FindObject("page0").activeSelf);
		Assert.True(Host.FindObject("page1").activeSelf);
		HostPlay.Do("tap tab0", "wait 2");
		Assert.True(Host.FindObject("page0").activeSelf);
		Assert.False(Host.FindObject("page1").activeSelf);
	}

	[Fact]
	public void TheConsoleOpensInABattleAndWinReportsTheBattleWonThenReturnsToTheMap()
	{
		// The shared player is reset, then the battle scene is loaded directly rather than through
		// the map.
		PlayerInfo.sharedInstance.Reset();
		HostPlay.Start("scene_pve");
		HostPlay.Do("wait 60", "console", "wait 10", "tap Close", "wait 10");
		Assert.Equal(SceneIDs.PVE, Application.loadedLevelName);
		Assert.NotNull(BattleController.Instance.battle);
		HostPlay.Do("console win", "wait 60");
		Assert.Equal("Map", Application.loadedLevelName);
		// The unit's experience is read back from the server, which shows the win was sent and not
		// only displayed.
		var un1 = InventoryTests.Ask("requestUnitInfoList")["units"].First(u => (string)u["uid"] == "un1");
		Assert.True((int)un1["exp"] > 40, "the won battle's experience reached the server");
	}

	[Fact]
	public void AReplayIsStoredListedAndReopenedInTheBattleScene()
	{
		// A BattleController is built by hand so the replay panel has a current battle to save;
		// the listed replay's QuestId must equal the MainQuestId given here.
		var battle = new GameObject("BattleController").AddComponent<BattleController>();
		battle.battle = new BattleInfo { PlayerId = "p1", MainQuestId = "q1", SubQuestId = "w1", Floor = 0 };
		HostPlay.Do("console", "wait 10", "tap replay", "wait 10", "type inputTitle forest run", "tap Save", "wait 20");
		Assert.Single(App42.DocumentStore.All("game_db", "battles", 0, 0));

		var replays = Host.FindObject("replays").GetComponentsInChildren<UIReplay>();
		Assert.Equal("forest run", replays.Single().textTitle.text);
		Assert.Equal("q1", replays[0].battleInfo.QuestId);

		HostPlay.Do("tap " + replays[0].name, "wait 30");
		Assert.Equal(SceneIDs.PVE, Application.loadedLevelName);
		var opened = (BattleInfo)SceneManager.sharedManager.userData;
		Assert.Equal("q1", opened.MainQuestId);
		Assert.NotEmpty(opened.PlayerUnits);
	}

	[Fact]
	public void AStoredReplayIsRemovedFromItsRowAndThePanelCloses()
	{
		var battle = new GameObject("BattleController").AddComponent<BattleController>();
		battle.battle = new BattleInfo { PlayerId = "p1", MainQuestId = "q1", SubQuestId = "w1", Floor = 0 };
		// Save is tapped without typing a title, so removal is exercised on an untitled replay.
		HostPlay.Do("console", "wait 10", "tap replay", "wait 10", "tap Save", "wait 20", "tap remove", "wait 10");
		Assert.Empty(App42.DocumentStore.All("game_db", "battles", 0, 0));
		Assert.Empty(Host.FindObject("replays").GetComponentsInChildren<UIReplay>());
		HostPlay.Do("tap Back", "wait 20");
		Assert.False(Host.FindObject("popUpReplayConsole").activeSelf);
	}

	/// <summary>
	/// Builds an analytics node outside any graph. sortInputs and sortOutputs run before category,
	/// action and label are set, and those three fields form the event sent.
	/// </summary>
	static flowgraph.nodes.analitics.LogEventOnce LogOnce(string label)
	{
		var node = ScriptableObject.CreateInstance<flowgraph.nodes.analitics.LogEventOnce>();
		node.sortInputs();
		node.sortOutputs();
		node.category = "tutorial";
		node.action = "step";
		node.label = label;
		return node;
	}

	[Fact]
	public void LogEventOnceReachesTheAnalyticsOncePerKey()
	{
		var ga = GoogleAnaliticsComponent.Instance.GetComponent<GoogleAnalyticsV3>();	// the scene's analytics object, made from its prefab
		var node = LogOnce("first");
		node.Sync();
		node.Sync();
		LogOnce("other").Sync();
		// Two syncs of the first node produce one hit, while a second node with another label
		// produces its own, so the once-only rule is kept per label.
		Assert.Equal(new[] { "event tutorial/step/first/0", "event tutorial/step/other/0" }, ga.Hits);
	}
}
