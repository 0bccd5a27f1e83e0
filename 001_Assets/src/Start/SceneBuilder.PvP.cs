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
		var subscribe = GNode<SubscribeLobby>(g);
		var rooms = GNode<RoomLiestener>(g);
		var invade = GNode<OnEventInvade>(g);
		GLink(GNode<Start>(g), "Sync", subscribe);
		GLink(subscribe, "OnSubscribed", rooms);
		GLink(subscribe, "OnSubscribed", invade);

		var came = GNode<RequestPlayerInfoByUserId>(g);
		var joined = GNode<SendUserJoinedLobby>(g);
		var row = GNode<PvPRoomRow>(g);
		GLink(rooms, "OnRoomCreaded", came);
		GLink(rooms, "UserName", came, "userId");
		GLink(came, "OnFinished", joined);
		GLink(rooms, "UserName", joined, "userName");
		foreach (string v in new[] { "playerId", "playerLevel", "playerAvatarUrl" }) GLink(came, v, joined, v);
		GChain(joined, row);
		GLink(rooms, "RoomID", row, "roomId");
		GLink(rooms, "UserName", row, "owner");
		GLink(came, "playerId", row, "playerId");

		var went = GNode<RequestPlayerInfoByUserId>(g);
		var left = GNode<SendUserLeftLobby>(g);
		GLink(rooms, "OnRoomDestroyed", went);
		GLink(rooms, "UserName", went, "userId");
		GLink(went, "OnFinished", left);
		GLink(rooms, "UserName", left, "userName");
		GLink(went, "playerId", left, "playerId");

		var request = GNode<RequestPvPBattle>(g);
		var enter = GNode<PvPEnterBattle>(g);
		GLink(invade, "OnInvade", request);
		GLink(invade, "invaderId", request, "invaderPlayerId");
		GLink(invade, "targetId", request, "targetPlayerId");
		GLink(request, "OnFinished", enter);
		GLink(request, "battleInfo", enter, "battleInfo");
		GLink(request, "OnFailed", invade);
		return g;
	}

	// The battle graph's PvA branch (the party stored by another player, played by the monsters' AI) and PvP
	// branch (the opponent's moves come as chat operations; the connection checker ends the battle when it leaves).
	static void PvPBattleGraph(Graph g, GetBattleMode mode)
	{
		var music = g.nodes.OfType<PlayPackMusic>().First();
		var pva = GNode<InitPvABattle>(g);
		GLink(mode, "OnPVA", pva);
		GLink(mode, "battleInfo", pva, "battleInfo");
		GLink(pva, "Sync", music);
		var pvp = GNode<InitPvPBattle>(g);
		GLink(mode, "OnPVP", pvp);
		GLink(mode, "battleInfo", pvp, "battleInfo");
		var checker = GNode<PvPConnectionChecker>(g);
		GLink(pvp, "Sync", GNode<PvPMgr>(g));
		GLink(pvp, "Sync", checker);
		GLink(pvp, "Sync", music);

		// the other side's turn: the monsters' AI in PvE and PvA, the opponent's chat operations in PvP
		var hMode = g.nodes.OfType<SetMode>().First(n => n.relation == Relation.Hostile);
		var ai = g.nodes.OfType<ChargeDecreaseCooldownForMonsters>().First();
		hMode.getOutputByTitle("Sync").removeInput(ai.getInputByTitle("Sync"));
		var side = GNode<GetBattleMode>(g);
		GChain(hMode, side);
		GLink(side, "OnPVE", ai);
		GLink(side, "OnPVA", ai);
		var cast = GNode<PvPSelectCaster>(g);
		var aim = GNode<PvPSelectTarget>(g);
		var perform = GNode<PerformSkill>(g);
		var wave = GNode<CheckWaveState>(g);
		// the opponent's cooldowns go down as its turn starts (as the monsters' do); a cast or a skip ends its turn
		var cooldown = GNode<DecreaseCooldown>(g);
		cooldown.relation = Relation.Hostile;
		var ended = GNode<SendTurnEnded>(g);
		GLink(ended, "Sync", g.nodes.OfType<AdvanceTurn>().First());
		GLink(side, "OnPVP", cooldown);
		GChain(cooldown, cast);
		GLink(cast, "OnSelected", aim);
		GLink(cast, "caster", aim, "Unit");
		GLink(aim, "OnSelected", perform);
		GLink(aim, "caster", perform, "caster");
		GLink(aim, "target", perform, "target");
		GLink(cast, "skill", perform, "skill");
		GLink(aim, "OnDeselected", cast);
		GLink(cast, "OnSkipped", ended);
		GLink(aim, "OnSkipped", ended);
		GLink(perform, "OnSkillPerformed", wave);
		GLink(wave, "OnWaveRunning", ended);
		GLink(wave, "OnWaveWon", g.nodes.OfType<SendWaveEnded>().First());
		GLink(wave, "OnWaveLost", g.nodes.OfType<Dialog>().First(n => n.popUpId == "popUpRevive"));

		// the opponent left: the match ends won; the connection lost and not waited for: the player leaves it
		var enemyLeft = GNode<PvPLeave>(g);
		enemyLeft.result = BattleInfoBase.PvPResult.EnemyLeftTheMatch;
		var won = GNode<ExitBattle>(g);
		won.state = BattleCompletionState.Won;
		GLink(checker, "OnEnemyLeft", enemyLeft);
		GChain(enemyLeft, won);
		var playerLeft = GNode<PvPLeave>(g);
		playerLeft.result = BattleInfoBase.PvPResult.PlayerLeftTheMatch;
		var left = GNode<ExitBattle>(g);
		left.state = BattleCompletionState.Left;
		GLink(checker, "OnSessionDestroyed", playerLeft);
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
