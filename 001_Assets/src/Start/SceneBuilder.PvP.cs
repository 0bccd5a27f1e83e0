using System.Linq;
using flowgraph.nodes.common;
using flowgraph.nodes.saga.battle;
using flowgraph.nodes.saga.battle.charge;
using flowgraph.nodes.saga.battle.events;
using flowgraph.nodes.saga.battle.panel;
using flowgraph.nodes.saga.cloud;
using flowgraph.nodes.saga.ui;
using flowgraph.nodes.warp;
using Saga.Common;
using UnityEngine;
using UnityEngine.UI;

// PvP: the AppWarp connection and the lobby and room popups, one object kept across scenes (the console's `pvp`
// command opens the lobby); the lobby's graph runs while the lobby is shown; the battle graph's PvA and PvP branches.
public static partial class SceneBuilder
{
	// made once at the start, as a first scene's kept network object
	static void Register_PvP()
	{
		roots.Clear();
		GameObject pvp = Root("PvP", typeof(AppWarpConnection), typeof(PanelManager));
		Object.DontDestroyOnLoad(pvp);
		var m = pvp.GetComponent<PanelManager>();
		m.isMain = false;
		m.fader = Child<FadeScreenAnimation>(pvp, "fader");
		m.fader.image = m.fader.gameObject.AddComponent<Image>();

		var lobby = PvePopup<UIPanelMatchMaking>(m, "popUpMatchMaking");
		lobby.gameObject.AddComponent<Flowgraph>().graph = LobbyGraph();
		lobby.spawnerPlayers = Child<UISpawner>(lobby.gameObject, "players");
		PveResult(lobby.gameObject, "bt_lobby_close", DialogResult.Cancel);
		GameObject row = Child(lobby.gameObject, "pvp_player");
		row.SetActive(false);
		lobby.spawnerPlayers.prefab = row;
		var player = row.AddComponent<UIPvPPlayerItem>();
		player.panelMatchMaking = lobby;
		player.textPlayerName = PveText<Text>(row, "name");
		player.textPlayerLevel = PveText<Text>(row, "level");
		player.imageThumbnail = Child<Image>(row, "thumbnail");
		player.buttonInvade = PveButton(row, "bt_invade", null);
		var room = row.AddComponent<UIPanelMatchmakingPlayerItem>();
		room.panel = lobby;
		room.textRoomName = PveText<Text>(row, "room");
		room.textRoomOwner = PveText<Text>(row, "owner");
		room.imageRoomAvatar = Child<Image>(row, "room_avatar");
		room.buttonChallenge = PveButton(row, "bt_challenge", null);

		var versus = PvePopup<UIPanelMatchmakingPlayers>(m, "popUpVersus");
		lobby.panelPlayers = versus;
		versus.textVs = PveText<Text>(versus.gameObject, "vs", "VS");
		versus.player1 = PvPAvatar(versus.gameObject, "1");
		versus.player2 = PvPAvatar(versus.gameObject, "2");
		PveButton(versus.gameObject, "bt_versus_back", versus.OnButtonBack);
		pvp.SetActive(true);
		roots.Clear();
	}

	static UIPanelMatchmakingPlayerAvatar PvPAvatar(GameObject parent, string n)
	{
		var a = Child<UIPanelMatchmakingPlayerAvatar>(parent, "player" + n);
		a.textDesc = PveText<Text>(a.gameObject, "desc" + n);
		a.imageAvatar = Child<Image>(a.gameObject, "avatar" + n);
		a.toggleReady = Child<Toggle>(a.gameObject, "ready" + n);
		a.toggleReady.onValueChanged.AddListener(a.OnToggleChanged);
		return a;
	}

	// The lobby: players waiting in a room of their own come and go (each is looked up by its user id and
	// listed with its room); invading one fetches the battle against its party and enters it.
	static Graph LobbyGraph()
	{
		Graph g = ScriptableObject.CreateInstance<Graph>();
		var subscribe = AddNode<SubscribeLobby>(g);
		var rooms = AddNode<RoomLiestener>(g);
		var invade = AddNode<OnEventInvade>(g);
		Link(AddNode<Start>(g), "Sync", subscribe);
		Link(subscribe, "OnSubscribed", rooms);
		Link(subscribe, "OnSubscribed", invade);

		var came = AddNode<RequestPlayerInfoByUserId>(g);
		var joined = AddNode<SendUserJoinedLobby>(g);
		var row = AddNode<PvPRoomRow>(g);
		Link(rooms, "OnRoomCreaded", came);
		Link(rooms, "UserName", came, "userId");
		Link(came, "OnFinished", joined);
		Link(rooms, "UserName", joined, "userName");
		foreach (string v in new[] { "playerId", "playerLevel", "playerAvatarUrl" }) Link(came, v, joined, v);
		GChain(joined, row);
		Link(rooms, "RoomID", row, "roomId");
		Link(rooms, "UserName", row, "owner");
		Link(came, "playerId", row, "playerId");

		var went = AddNode<RequestPlayerInfoByUserId>(g);
		var left = AddNode<SendUserLeftLobby>(g);
		Link(rooms, "OnRoomDestroyed", went);
		Link(rooms, "UserName", went, "userId");
		Link(went, "OnFinished", left);
		Link(rooms, "UserName", left, "userName");
		Link(went, "playerId", left, "playerId");

		var request = AddNode<RequestPvPBattle>(g);
		var enter = AddNode<PvPEnterBattle>(g);
		Link(invade, "OnInvade", request);
		Link(invade, "invaderId", request, "invaderPlayerId");
		Link(invade, "targetId", request, "targetPlayerId");
		Link(request, "OnFinished", enter);
		Link(request, "battleInfo", enter, "battleInfo");
		Link(request, "OnFailed", invade);
		return g;
	}

	// The battle graph's PvA branch (the party stored by another player, played by the monsters' AI) and PvP
	// branch (the opponent's moves come as chat operations; the connection checker ends the battle when it leaves).
	static void PvPBattleGraph(Graph g, GetBattleMode mode)
	{
		var music = g.nodes.OfType<PlayPackMusic>().First();
		var pva = AddNode<InitPvABattle>(g);
		Link(mode, "OnPVA", pva);
		Link(mode, "battleInfo", pva, "battleInfo");
		Link(pva, "Sync", music);
		var pvp = AddNode<InitPvPBattle>(g);
		Link(mode, "OnPVP", pvp);
		Link(mode, "battleInfo", pvp, "battleInfo");
		var checker = AddNode<PvPConnectionChecker>(g);
		Link(pvp, "Sync", AddNode<PvPMgr>(g));
		Link(pvp, "Sync", checker);
		Link(pvp, "Sync", music);

		// the other side's turn: the monsters' AI in PvE and PvA, the opponent's chat operations in PvP
		var hMode = g.nodes.OfType<SetMode>().First(n => n.relation == Relation.Hostile);
		var ai = g.nodes.OfType<ChargeDecreaseCooldownForMonsters>().First();
		hMode.getOutputByTitle("Sync").removeInput(ai.getInputByTitle("Sync"));
		var side = AddNode<GetBattleMode>(g);
		GChain(hMode, side);
		Link(side, "OnPVE", ai);
		Link(side, "OnPVA", ai);
		var cast = AddNode<PvPSelectCaster>(g);
		var aim = AddNode<PvPSelectTarget>(g);
		var perform = AddNode<PerformSkill>(g);
		var wave = AddNode<CheckWaveState>(g);
		// the opponent's cooldowns go down as its turn starts (as the monsters' do); a cast or a skip ends its turn
		var cooldown = AddNode<DecreaseCooldown>(g);
		cooldown.relation = Relation.Hostile;
		var ended = AddNode<SendTurnEnded>(g);
		Link(ended, "Sync", g.nodes.OfType<AdvanceTurn>().First());
		Link(side, "OnPVP", cooldown);
		GChain(cooldown, cast);
		Link(cast, "OnSelected", aim);
		Link(cast, "caster", aim, "Unit");
		Link(aim, "OnSelected", perform);
		Link(aim, "caster", perform, "caster");
		Link(aim, "target", perform, "target");
		Link(cast, "skill", perform, "skill");
		Link(aim, "OnDeselected", cast);
		Link(cast, "OnSkipped", ended);
		Link(aim, "OnSkipped", ended);
		Link(perform, "OnSkillPerformed", wave);
		Link(wave, "OnWaveRunning", ended);
		Link(wave, "OnWaveWon", g.nodes.OfType<SendWaveEnded>().First());
		Link(wave, "OnWaveLost", g.nodes.OfType<Dialog>().First(n => n.popUpId == "popUpRevive"));

		// the opponent left: the match ends won; the connection lost and not waited for: the player leaves it
		var enemyLeft = AddNode<PvPLeave>(g);
		enemyLeft.result = BattleInfoBase.PvPResult.EnemyLeftTheMatch;
		var won = AddNode<ExitBattle>(g);
		won.state = BattleCompletionState.Won;
		Link(checker, "OnEnemyLeft", enemyLeft);
		GChain(enemyLeft, won);
		var playerLeft = AddNode<PvPLeave>(g);
		playerLeft.result = BattleInfoBase.PvPResult.PlayerLeftTheMatch;
		var left = AddNode<ExitBattle>(g);
		left.state = BattleCompletionState.Left;
		Link(checker, "OnSessionDestroyed", playerLeft);
		GChain(playerLeft, left);
	}

	// the battle's popup of a PvP connection lost: wait for the opponent, or end the match
	static void PvPPopups(PanelManager m)
	{
		var lost = PvePopup<UIPanelMatchmakingConnectionLost>(m, "popUpPvPLost");
		PveText<Text>(lost.gameObject, "title", "txt_pvp_connection_lost");
		PveResult(lost.gameObject, "bt_pvp_wait", DialogResult.Ok);
		PveResult(lost.gameObject, "bt_pvp_end", DialogResult.Cancel);
	}

	// Start code's own node: the lobby hands the battle it fetched to the battle scene, and closes.
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphInput("battleInfo", AnchorType.Other)]
	public class PvPEnterBattle : Node
	{
		public void Sync()
		{
			BattleInfo battleInfo = getInputValue("battleInfo", null) as BattleInfo;
			PanelManager.closeAllDialogs("popUpMatchMaking");
			SceneManager.sharedManager.changeSceneAsync(SceneIDs.PVE, battleInfo);
		}
	}

	// Start code's own node: a listed player's row gets its buttons' wiring (a clone has no listeners) and offers the player's room.
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphInput("roomId", AnchorType.String), FlowgraphInput("owner", AnchorType.String), FlowgraphInput("playerId", AnchorType.String)]
	public class PvPRoomRow : Node
	{
		public void Sync()
		{
			string playerId = getInputString("playerId", null), owner = getInputString("owner", null);
			UIPvPPlayerItem row = Object.FindObjectsOfType<UIPvPPlayerItem>().FirstOrDefault(r => r.playerId == playerId);
			if (row == null) return;
			var room = row.GetComponent<UIPanelMatchmakingPlayerItem>();
			room.init(getInputString("roomId", null), owner, owner, null);
			row.buttonInvade.onClick.AddListener(row.OnPushedInvade);
			room.buttonChallenge.onClick.AddListener(room.OnPushed);
		}
	}
}
