/*
 * Plays the debug console's PvP lobby from the map as p1 while the host's opponent commands act as
 * u2. It covers joining and leaving the lobby, invading for a PvA battle, challenging into a room,
 * and both sides readying into a PvP battle. It also checks chat messages that carry the
 * opponent's moves and the different ways the opponent leaving ends a battle. Lobby leaves the
 * player in the lobby with u2 joined; RoomToBattle continues from there through the room's
 * countdown into the battle.
 */
using System.Linq;
using Saga.Common;
using UnityEngine;
using Xunit;

// PvP and PvA: the debug console's lobby over the Map of player p1 (user u1); the AppWarp stand-in plays
// the other player, u2 (player p2), as the host's `opponent` commands tell it.
[Collection("Host")]
public class PvPTests
{
	/// <summary>
	/// False when the object is missing or it or any parent is inactive.
	/// </summary>
	static bool Shown(string name) { var go = Host.FindObject(name); return go != null && go.activeInHierarchy; }

	static string Lobby()
	{
		HostPlay.Start("Map");
		HostPlay.LogIn();
		return HostPlay.Do("wait 60", "console", "tap pvp", "wait 5", "opponent join u2", "wait 10", "screen");
	}

	// in the room of u2 (its host), both ready: the countdown, the PVA battle info, the battle in PvP mode
	static void RoomToBattle()
	{
		Lobby();
		HostPlay.Do("tap bt_challenge", "wait 10", "tap ready2", "wait 5", "opponent ready", "wait 5");
		// The vs label reads 5 once both sides are ready; the long wait after it lets the
		// countdown finish and the battle load.
		Assert.Equal("5", Host.FindObject("vs").GetComponent<UnityEngine.UI.Text>().text);
		HostPlay.Do("wait 200");
	}

	/// <summary>
	/// Finds a battle slot by its unit title and takes the first match.
	/// </summary>
	static int Health(string unit) { return (int)BattleController.Instance.AllSlots.First(s => s.Title == unit).ActiveHealth; }

	[Fact]
	public void TheLobbyListsPlayersWhoComeAndGoAndInvadingOneEntersAPvABattle()
	{
		Assert.Contains("u2", Lobby());
		Assert.Single(Object.FindObjectsOfType<UIPvPPlayerItem>(), r => r.playerId == "p2");
		HostPlay.Do("opponent leave", "wait 10");
		Assert.DoesNotContain(Object.FindObjectsOfType<UIPvPPlayerItem>(), r => r.playerId == "p2");
		HostPlay.Do("opponent join u2", "wait 10", "tap bt_invade", "wait 60");
		Assert.Equal("scene_pve", HostPlay.Do("scene").Trim());
		Assert.False(Shown("popUpMatchMaking"));
		BattleInfo battle = BattleController.Instance.battle;
		Assert.Equal(BattleMode.PvA, battle.mode);
		Assert.Equal("p1", battle.PlayerId);	// the invader plays, against the target
		Assert.Equal("p2", battle.EnemyId);
	}

	[Fact]
	public void InARoomThePlayersOwnLevelIsShown()
	{
		Lobby();
		// Carriage returns are stripped so the match works with either line ending; Level 2 is
		// p1's own level.
		Assert.Contains("hero\n<size=15><color=white>Level 2", HostPlay.Do("tap bt_challenge", "wait 10", "screen").Replace("\r", ""));	// p1's level
	}

	[Fact]
	public void LeavingTheRoomOfAWaitingOpponentKeepsItsRoomForTheNextChallenge()
	{
		Lobby();
		// Backs out of u2's room and reopens the lobby; the second challenge must reach the same
		// countdown, so the room was kept.
		HostPlay.Do("tap bt_challenge", "wait 10", "tap bt_versus_back", "wait 10", "console", "tap pvp", "wait 10");
		HostPlay.Do("tap bt_challenge", "wait 10", "tap ready2", "wait 5", "opponent ready", "wait 5");
		Assert.Equal("5", Host.FindObject("vs").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void BothReadyInARoomStartThePvPBattleWhereTheOpponentsChatMovesAreReplayed()
	{
		RoomToBattle();
		BattleInfo battle = BattleController.Instance.battle;
		Assert.Equal(BattleMode.PVP, battle.mode);
		Assert.Equal(new[] { "u2", "u1" }, battle.pvpData.Select(p => p.userName));
		Assert.Equal(Relation.Hostile, BattleController.Instance.Turn);	// the room's host moves first
		// Two chat messages replay the opponent's moves: cs on slot Front, then ts on slot Front
		// with relation Enemy, after which the knight's health must be below 120.
		HostPlay.Do("opponent chat {\"op\":\"cs\",\"slot\":\"Front\"}", "wait 5", "opponent chat {\"op\":\"ts\",\"slot\":\"Front\",\"relation\":\"Enemy\"}", "wait 60");
		Assert.True(Health("txt_unit_knight") < 120);
		Assert.Equal(Relation.Friendly, BattleController.Instance.Turn);	// its cast ended its turn
	}

	[Fact]
	public void APvABattleAgainstAPlayersStoredPartyIsFoughtToTheVictory()
	{
		Lobby();
		HostPlay.Do("tap bt_invade", "wait 60");
		Assert.Equal(new[] { "txt_unit_orc" }, BattleController.Instance.battle.EnemyUnits.Select(u => u.Name));
		// Auto battle with a long wait, until the victory popup shows.
		HostPlay.Do("tap bt_auto", "wait 900");
		Assert.True(Shown("popUpVictory"));
		Assert.NotNull(BattleController.Instance.battle.LastNotifyBattleResult);
	}

	[Fact]
	public void TheOpponentLeavingShowsTheConnectionLostAndEndingItLeavesTheBattle()
	{
		RoomToBattle();
		HostPlay.Do("opponent leave", "wait 10");
		Assert.True(Shown("popUpPvPLost"));
		HostPlay.Do("tap bt_pvp_end", "wait 100");
		Assert.Equal("Map", HostPlay.Do("scene").Trim());
		// Ending also leaves the multiplayer room.
		Assert.False(AppWarpConnection.Instance.IsJoined);
	}

	[Fact]
	public void WaitingForTheOpponentThenEndingWhenItLeavesAgainLeavesTheBattleOnce()
	{
		RoomToBattle();
		// The opponent leaves, the player chooses to wait, the opponent rejoins and leaves again,
		// so the lost popup shows a second time.
		HostPlay.Do("opponent leave", "wait 10", "tap bt_pvp_wait", "wait 10", "opponent join u2", "wait 10", "opponent leave", "wait 10");
		Assert.True(Shown("popUpPvPLost"));
		var log = new System.IO.StringWriter();
		// Console output is captured during the exit and restored in finally, so later tests keep
		// the real console even if this one throws.
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try { HostPlay.Do("tap bt_pvp_end", "wait 100"); }
		finally { System.Console.SetOut(console); }
		Assert.Equal("Map", HostPlay.Do("scene").Trim());
		Assert.DoesNotContain("Exception", log.ToString());	// the result reached the checker once (a second exit would find no battle)
	}

	[Fact]
	public void TheOpponentsLeaveOperationEndsTheBattleWonAtOnce()
	{
		RoomToBattle();
		BattleInfo battle = BattleController.Instance.battle;
		// A leave operation sent over chat, rather than a disconnect, records EnemyLeftTheMatch on
		// the battle.
		HostPlay.Do("opponent chat {\"op\":\"leave\"}", "wait 100");
		Assert.Equal("Map", HostPlay.Do("scene").Trim());
		Assert.Equal(BattleInfoBase.PvPResult.EnemyLeftTheMatch, battle.pvpResult);
	}
}
