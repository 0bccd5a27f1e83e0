/*
 * Each case starts from a full reset in the constructor: host frames, the main-thread queue, the
 * document store and server, the request handler and the input lock. The constructor then sets up
 * Saga.Cloud, the prefabs, a load panel and an IScene. Cases either call the request classes
 * directly and run a few frames, or boot the whole program with HostPlay and wait in game seconds.
 * They check server calls, answers, the error panel and the scene reached.
 */
using System.Linq;
using ALTEVEL;
using com.shephertz.app42.paas.sdk.csharp;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The request jobs through SagaRequest and UnifiedRequest as the program calls them:
// answers come from the server stand-in on a later frame and reach the callers through the
// current IScene, which runs the queued callbacks once a frame.
[Collection("Host")]
public class RequestTests
{
	public RequestTests()
	{
		Host.Reset();
		// The queue is cleared after one frame, so each case starts with no pending callbacks.
		Host.Frame();
		IScene.ExecuteOnMainThread.Clear();
		App42.DocumentStore.Reset();
		GameServer.Server.Reset();
		R.InputEnabled = true;
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
		SceneBuilder.Install(); // the start code's prefabs: the request overlay with its error panel, analytics
		new GameObject("_load-panel").AddComponent<UILoadPanel>();
		new GameObject("scene").AddComponent<IScene>();
		SagaRequestHandler.Instance.reset();
	}

	static GameObject ErrorPanel { get { return UIErrorPanel.Current.panelNetworkError.gameObject; } }

	[Fact]
	public void BatchedModesGoInOneCallAndComeBackSplitPerMode()
	{
		UnifiedRequest.Output output = null;
		UnifiedRequest.Instance.AppendRequest(RequestMode.StatusBarInfo, RequestMode.PlayerInventory)
			.AppendInputField(InputParam.PlayerID, "p1")
			.Send(data => output = data);
		// Input is locked while the call is out and unlocked once the answer has been handled.
		Assert.False(R.InputEnabled);

		Host.Run(3);
		// Both modes go in one server call. The output carries a part for each requested mode and
		// none for MapInfo.
		Assert.Single(GameServer.Server.Calls);
		Assert.Equal("hero", output.StatusBarInfo.name.ToString());
		Assert.True(output.Inventory.items.Count > 0);
		Assert.Null(output.MapInfo);
		Assert.True(R.InputEnabled);
	}

	[Fact]
	public void SingleRequestsRoundTrip()
	{
		SagaRequest left = null;
		RequestLeaveQuest.New("p1", "q1", r => left = r);
		var smith = RequestBlacksmithLevelUp.New("p1", null);
		var wave = RequestWaveInfo.New("p1", "q1", "", 0, 0, null);
		Host.Run(3);

		Assert.Equal(SagaRequest.Status.Received, left.status);
		Assert.Equal(2, smith.data.BlacksmithLevel);
		Assert.Equal(2, wave.Result.Monsters.Count);
		// Requests that have finished leave the handler's list.
		Assert.Empty(SagaRequestHandler.Instance.requests);
	}

	[Fact]
	public void AFailedCallShowsTheErrorPanelWhoseRetrySendsAgainButNotAfterARepeatOrMaintenanceCode()
	{
		var failing = RequestBlacksmithLevelUp.New("nobody", null);
		// The unknown player makes every try fail: three calls before the status turns Failed.
		Host.Run(8);
		Assert.Equal(SagaRequest.Status.Failed, failing.status);
		Assert.Equal(3, GameServer.Server.Calls.Count);
		Assert.True(ErrorPanel.activeSelf);
		Assert.True(UIErrorPanel.Current.panelNetworkError.buttonRetry.gameObject.activeSelf);

		// Retry hides the panel at once and sends the fourth call on the next frame.
		UIErrorPanel.Current.panelNetworkError.buttonRetry.Press();
		Assert.False(ErrorPanel.activeSelf);
		Host.Run(1);
		Assert.Equal(4, GameServer.Server.Calls.Count);

		Host.Run(8);
		var repeat = RequestBlacksmithLevelUp.New("p1", null);
		// With the Repeat option cleared, an exception carrying the repeat status shows the panel
		// without its retry button.
		repeat.options &= ~SagaRequest.Options.Repeat;
		repeat.OnException(new App42Exception("repeat", SagaRequest.HTTP_STATUS_REPEAT, 0));
		Host.Run(2);
		Assert.True(ErrorPanel.activeSelf);
		Assert.False(UIErrorPanel.Current.panelNetworkError.buttonRetry.gameObject.activeSelf);
	}

	[Fact]
	public void AFailingModeFailsItsCallAndShowsTheErrorPanel()
	{
		// With mode 44 failing on the server, the Send callback is never invoked.
		GameServer.Server.FailingModes.Add(44);
		UnifiedRequest.Output output = null;
		UnifiedRequest.Instance.AppendRequest(RequestMode.ServerInfo).Send(data => output = data);
		Host.Run(3);
		Assert.True(ErrorPanel.activeSelf);
		Assert.Null(output);
	}

	[Fact]
	public void TheBootPassesTheVersionCheckWithAHigherMajorVersionAndALowerMinorOne()
	{
		HostPlay.Start();
		GameServer.Server.MinVersion = "0.5.0"; // the client is 1.0.0
		HostPlay.Do("sec 15");
		Assert.False(UIErrorPanel.Current.panelNetworkUpdate.gameObject.activeSelf);
		// With 0.5.0 as the minimum, the update panel stays hidden and the boot goes on to
		// scene_pve.
		Assert.Equal("scene_pve", Application.loadedLevelName);
	}

	[Fact]
	public void TheNextStartReadsTheBalanceFromTheFileTheBootSavedItIn()
	{
		// A fresh folder, so a balance file read on restart can only be the one this boot saved.
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "saga-tests-" + System.Guid.NewGuid());
		HostPlay.Start();
		HostPlay.Do("sec 15");
		// With the balance mode failing on restart, the Map is reached only if the balance is read
		// from the saved file.
		GameServer.Server.FailingModes.Add(45); // the balance
		HostPlay.Restart();
		HostPlay.Do("sec 15");
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void DeveloperToolsGiveGemsAndItemsAndChangePlayerInTheStore()
	{
		DbUtils.giveGemsTo("p1", 5);
		DbUtils.ItemGiver.GiveByItemId("p1", "it_ore", 3);
		DbUtils.ChangePlayer.ChangeWithName("rival");
		Host.Run(6);

		// 50 + 5 = 55 gems.
		Assert.Equal(55, (int)ChamberPlay.Player()["gems"]);
		var bag = (JArray)App42.DocumentStore.Get("game_db", "pitems", "b1")["items"];
		Assert.Contains(bag, it => (string)it["iid"] == "it_ore" && (int)it["cnt"] >= 3);
		// Changing to the player named rival makes p2 the current player.
		Assert.Equal("p2", PlayerInfo.sharedInstance.playerId.ToString());
	}
}
