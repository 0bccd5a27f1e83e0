/*
 * Builds the battle scene: one root object carries the battle controller, handler, loader and
 * scene, and the code adds the slot places, the popup manager, the bottom panel and the monsters'
 * charge bar around it. BattleGraph wires the flowgraph that BattleScene runs, from the start and
 * the first wave through the player's and monsters' turns, the later waves, victory, revive or
 * defeat and the pause menu. It then hands the finished graph to PvPBattleGraph, which adds the
 * PvA and PvP branches by looking up nodes added here. Register_Pve builds the prefabs that the
 * scene and the popups load by path. When the scene starts with no user data, the code logs in the
 * saved player and queues the console's battle command for the next frame.
 */
using System;
using flowgraph.nodes.common;
using flowgraph.nodes.saga.battle;
using flowgraph.nodes.saga.battle.charge;
using flowgraph.nodes.saga.battle.effects;
using flowgraph.nodes.saga.battle.events;
using flowgraph.nodes.saga.battle.panel;
using flowgraph.nodes.saga.battle.ui;
using flowgraph.nodes.saga.cloud;
using flowgraph.nodes.saga.ui;
using Saga.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Scene scene_pve: a battle. BattleScene runs the battle graph (nodes.md §6) on the object that holds
// BattleController and BattleHandler; the panel, the monsters' charge bar and the popups the battle opens.
public static partial class SceneBuilder
{
	// The data set's player, taken as the logged-in one when the scene is started with nothing saved.
	const string PvePlayer = "p1", PveQuest = "q1";

	/// <summary>
	/// Runs in a fixed order: root and slots, then popups (PvE and PvP on one manager), then the
	/// panel and charge bar, then the tutorial, which takes both the panel and the popups, and last
	/// the console entry when there is no user data.
	/// </summary>
	static void Build_scene_pve()
	{
		// All five components sit on one object, so each GetComponent call below finds its
		// component on the root.
		GameObject root = Root("BattleScene", typeof(BattleController), typeof(BattleHandler), typeof(BattleConditionsController), typeof(ResourseAsyncLoaderController), typeof(BattleScene));
		var scene = root.GetComponent<BattleScene>();
		var controller = root.GetComponent<BattleController>();
		scene.resourceAsyncLoader = root.GetComponent<ResourseAsyncLoaderController>();
		// The graph built here already holds the PvP branches, because BattleGraph ends by calling
		// PvPBattleGraph.
		scene.graph = BattleGraph();
		Child<SpriteManager>(root, "cooldown");
		Child<BattlePackSelector>(root, "pack");
		Root("Input2D", typeof(Input2D));
		// These paths are the prefabs Register_Pve builds with Prefab.
		controller.slotPrefab = Resources.Load<GameObject>("battle/slot_unit");
		controller.slotMonster = Resources.Load<GameObject>("battle/slot_monster");
		controller.friendlyUnitsSlots = PvePlaces(root, "friendly", 4);
		// the party's places: the front one in the middle, the front left and right above it, the back left below (the tutorial's Center, TopLeft, TopRight, BottomLeft)
		Vector3[] party = { new Vector3(-3, 0), new Vector3(-4, 1), new Vector3(-2, 1), new Vector3(-4, -1) };
		// The loop runs over party.Length, so the friendly places must number at least four; a
		// smaller count passed to PvePlaces would index past the array.
		for (int i = 0; i < party.Length; i++) controller.friendlyUnitsSlots[i].transform.position = party[i];
		controller.hostileUnitsSlots = PvePlaces(root, "hostile", 4);
		// Monsters get two rows of five places, named monster_0 to monster_4 and monster2_0 to
		// monster2_4.
		controller.hostileMonstersSlots = PvePlaces(root, "monster", 5);
		controller.hostileMonstersSlots2 = PvePlaces(root, "monster2", 5);
		controller.listSlots = new[] { Slots.F0, Slots.F1, Slots.F2, Slots.F3, Slots.Hero };
		// the slot prefab's button calls the slot's OnTouchEnded (its inspector wiring)
		root.GetComponent<BattleHandler>().OnUnitAdded += slot =>
		{
			// The slot prefab's Button is added in Register_Pve with no listener.
			Button b = slot.GetComponent<Button>();
			// Clearing first means the click still calls OnTouchEnded once if OnUnitAdded fires
			// again for the same slot.
			b.onClick.RemoveAllListeners();
			b.onClick.AddListener(() => slot.OnTouchEnded(Vector2.zero));
		};

		PanelManager popups = PvePopups();
		// The PvP connection-lost popup joins this manager, so both kinds of battle open their
		// dialogs by id through one PanelManager.
		PvPPopups(popups);

		GameObject panelGo = Root("BattlePanel", typeof(BattlePanel));
		var panel = panelGo.GetComponent<BattlePanel>();
		controller.battlePanel = panel;
		panel.buttonChangeTurn = PveButton(panelGo, "bt_skip", panel.callPushedSkip);
		// The inventory opens straight through the manager and not through a graph Dialog node.
		panel.buttonInventory = PveButton(panelGo, "bt_inventory", () => popups.uiShowDialog("popUpInventory"));
		panel.buttonMenu = PveButton(panelGo, "bt_menu", scene.OnButtonMenu);
		panel.buttonAutoFight = Child<Toggle>(panelGo, "bt_auto");
		panel.buttonAutoFight.onValueChanged.AddListener(panel.OnAutoFightValueChanged);
		// A null click leaves the button without a listener, so the ButtonInfo added on the next
		// line gives it its only one.
		panel.buttonInfo = PveButton(panelGo, "bt_info", null);
		panel.buttonInfo.onClick.AddListener(panel.buttonInfo.gameObject.AddComponent<ButtonInfo>().OnPushed);
		panel.panelPvP = Child(panelGo, "pvp");
		panel.player = Child(panelGo, "player");
		Child<BattlePotionsHandler>(panelGo, "potions");

		GameObject bar = Root("TempChargeBar", typeof(TempChargeBar));
		bar.GetComponent<TempChargeBar>().skillIcon = Child(bar, "skill", typeof(Animator));
		bar.GetComponent<TempChargeBar>().helper = Child<ChargeBarHelper>(bar, "charge");

		BuildPveTutorial(panelGo, popups);
		// No user data means the scene was started on its own and not from another scene.
		if (SceneManager.sharedManager.userData == null)
			EnterWithConsoleBattle();
	}

	// Started with no battle (and maybe no boot): the console's `battle` command of BattleScene fetches one (Explore, inventory, party) and enters it.
	static void EnterWithConsoleBattle()
	{
		// Logging in runs now; the battle command waits until the frame loop starts.
		LogInSaved();
		// once starts as null so the lambda can refer to itself and unsubscribe.
		Action once = null;
		once = () =>
		{
			// Unsubscribing before executing keeps the command to a single run even if BeforeFrame
			// is raised again.
			Host.BeforeFrame -= once;
			// With no saved id the command falls back to the data set's player, for example
			// "battle q1" followed by "p1".
			GameConsole.Instance.execute("battle " + PveQuest + "  " + PlayerPrefs.GetString("playerId", PvePlayer));
		};
		Host.BeforeFrame += once;
	}

	// A scene started with maybe no boot: the cloud as the boot graph sets it up, the saved player (the data set's when nothing is saved) logged in.
	static void LogInSaved()
	{
		// Initializing only when not yet initialized lets a scene reached after boot keep the
		// cloud session it already has.
		if (!Saga.Cloud.IsInitialized())
			Saga.Cloud.initialize("game_db", App42ApiKey, App42SecretKey);
		// An empty saved id puts the data set's player in place and saves it, so the Load below
		// has a player to read.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("playerId", string.Empty)))
		{
			PlayerInfo.sharedInstance.playerId = PvePlayer;
			PlayerInfo.sharedInstance.Save();
		}
		PlayerInfo.sharedInstance.Load();
	}

	/// <summary>
	/// Links each node's Sync output to the next node, so GChain(a, b, c) links a to b and b to c;
	/// with fewer than two nodes it links nothing.
	/// </summary>
	static void GChain(params Node[] nodes)
	{
		for (int i = 1; i < nodes.Length; i++) Link(nodes[i - 1], "Sync", nodes[i]);
	}

	static Dialog GDialog(Graph g, string popUpId)
	{
		Dialog d = AddNode<Dialog>(g);
		d.popUpId = popUpId;
		return d;
	}

	/// <summary>
	/// Adds a check of the dialog's result against Ok, fed by both its OnResult flow and its result
	/// value; callers follow OnTrue for Ok and, for the revive popup, OnFalse for anything else.
	/// </summary>
	static IfDialogResult GIfOk(Graph g, Dialog dialog)
	{
		IfDialogResult r = AddNode<IfDialogResult>(g);
		r.checkResult = DialogResult.Ok;
		Link(dialog, "OnResult", r);
		Link(dialog, "result", r, "result");
		return r;
	}

	// The battle graph: start and first wave, the player's turn, the monsters' turn, waves, victory, defeat or revive, pause.
	static Graph BattleGraph()
	{
		Graph g = ScriptableObject.CreateInstance<Graph>();
		var mode = AddNode<GetBattleMode>(g);
		var init = AddNode<InitPvEBattle>(g);
		var turn = AddNode<GetTurn>(g);
		var waveStarted = AddNode<SendWaveStarted>(g);
		var placeWave = AddNode<PlaceMonsters>(g);
		var started = AddNode<SendBattleStarted>(g);
		started.relation = Relation.Friendly;
		Link(AddNode<Start>(g), "Sync", mode);
		// Only PvE goes to InitPvEBattle here; OnPVA and OnPVP are wired by PvPBattleGraph.
		Link(mode, "OnPVE", init);
		Link(mode, "battleInfo", init, "battleInfo");
		// Two PlaceMonsters nodes exist: this one places the first wave and leads into music and
		// the battle start, while placeWave, fed by later waves, joins the chain at waveStarted.
		var place = AddNode<PlaceMonsters>(g);
		GChain(init, AddNode<InitMonsters>(g), place);
		var music = AddNode<PlayPackMusic>(g);
		Link(place, "OnMonstersPlaced", music);
		// SetMode None until the first turn: that turn's SetMode then raises BattlePanel.OnStateChangedEvent
		GChain(music, started, AddNode<SetMode>(g), AddNode<EnablePlayerInput>(g), waveStarted, AddNode<ResetChargeForMonsters>(g), turn);
		Link(placeWave, "OnMonstersPlaced", waveStarted);

		// the player's turn: a unit (or an item), its target, the skill (the super skill when charged)
		var fStarted = AddNode<SendTurnStarted>(g);
		var fReset = AddNode<ResetLocalEffects>(g);
		fReset.relation = Relation.Friendly;
		var fPassive = AddNode<ApplyPassiveEffects>(g);
		fPassive.applyTo = Relation.Friendly;
		var fActive = AddNode<ApplyActiveEffects>(g);
		fActive.applyTo = Relation.Friendly;
		var fConditions = AddNode<CheckConditions>(g);
		// The player's turn checks slot-health, friendly and hostile conditions; the monsters'
		// turn below has no condition check.
		fConditions.conditionsToCheck = new[] { ActionConditionTrigger.SLOT_HEALTH, ActionConditionTrigger.FRIENDLY, ActionConditionTrigger.HOSTILE };
		var fState = AddNode<CheckBattleState>(g);
		GChain(fStarted, AddNode<ResetMoved>(g), fReset, fPassive, fActive, fConditions, fState);
		var fMode = AddNode<SetMode>(g);
		fMode.relation = Relation.Friendly;
		var select = AddNode<SelectCasterOrItem>(g);
		// Only a running battle continues to the turn; won and lost are linked from fState further
		// down.
		Link(fState, "OnBattleRunning", fMode);
		GChain(fMode, select);
		var charged = AddNode<IsCharged>(g);
		var chargeReset = AddNode<ChargeReset>(g);
		var target = AddNode<SelectTarget>(g);
		var perform = AddNode<PerformSkill>(g);
		var chargeDown = AddNode<ChargeDecreaseCooldown>(g);
		var fWave = AddNode<CheckWaveState>(g);
		var fCooldown = AddNode<DecreaseCooldown>(g);
		fCooldown.relation = Relation.Friendly;
		var advance = AddNode<AdvanceTurn>(g);
		// A unit and an item both go through IsCharged, which supplies the skill to perform as
		// updatedSkill.
		Link(select, "OnSelectedUnit", charged);
		Link(select, "OnSelectedItem", charged);
		Link(select, "caster", charged, "unit");
		Link(select, "skill", charged, "itemSkill");
		Link(charged, "OnCharged", chargeReset);
		Link(charged, "unit", chargeReset, "unit");
		// IsCharged's Sync leads to target selection whether or not the unit was charged;
		// OnCharged additionally resets the charge.
		Link(charged, "Sync", target);
		Link(select, "caster", target, "Unit");
		Link(target, "OnSelected", perform);
		Link(target, "caster", perform, "caster");
		Link(target, "target", perform, "target");
		Link(charged, "updatedSkill", perform, "skill");
		// Deselecting the target returns to choosing a caster or item within the same turn.
		Link(target, "OnDeselected", select);
		// A skip enters the post-cast chain at fCooldown, so it skips only ChargeDecreaseCooldown
		// and ends the turn as a cast does.
		Link(target, "OnSkipped", fCooldown);
		Link(select, "OnSkipped", fCooldown);
		Link(perform, "OnSkillPerformed", chargeDown);
		Link(select, "caster", chargeDown, "unit");
		// a cast ends the player's turn; the turn's end and its passing to the monsters are told before the wave is checked
		// (the scripted tutorial waits for the turn's end, or for the monsters' turn, after the cast that wins its battle)
		var hChanged = AddNode<SendTurnChanged>(g);
		hChanged.relation = Relation.Hostile;
		// Since the turn end and the hostile turn change are sent before fWave, they are sent even
		// when the cast ends the wave or the battle.
		GChain(chargeDown, fCooldown, AddNode<SendTurnEnded>(g), hChanged, fWave);
		// Only a running wave advances the turn; won and lost waves go to the wave-end and revive
		// paths below.
		Link(fWave, "OnWaveRunning", advance);
		// The first turn from GetTurn starts directly, while a turn passed on by AdvanceTurn first
		// sends SendTurnChanged.
		Link(turn, "OnFriendly", fStarted);
		// a turn passed on is told to the battle's listeners (the tutorials, the debugger)
		var fChanged = AddNode<SendTurnChanged>(g);
		fChanged.relation = Relation.Friendly;
		Link(advance, "OnFriendly", fChanged);
		GChain(fChanged, fStarted);

		// the monsters' turn: their cooldowns go down, then each monster that can move casts on the target it finds
		var hStarted = AddNode<SendTurnStarted>(g);
		var hReset = AddNode<ResetLocalEffects>(g);
		hReset.relation = Relation.Hostile;
		var hPassive = AddNode<ApplyPassiveEffects>(g);
		hPassive.applyTo = Relation.Hostile;
		var hActive = AddNode<ApplyActiveEffects>(g);
		hActive.applyTo = Relation.Hostile;
		var hState = AddNode<CheckBattleState>(g);
		GChain(hStarted, AddNode<ResetMoved>(g), hReset, hPassive, hActive, hState);
		var hMode = AddNode<SetMode>(g);
		hMode.relation = Relation.Hostile;
		var find = AddNode<FindCaster>(g);
		find.casterRelation = Relation.Hostile;
		Link(hState, "OnBattleRunning", hMode);
		var hCooldown = AddNode<DecreaseCooldown>(g);
		hCooldown.relation = Relation.Hostile;
		// PvPBattleGraph finds hMode as the first hostile SetMode and the one
		// ChargeDecreaseCooldownForMonsters here, cuts the link between them and puts a
		// battle-mode check in between.
		GChain(hMode, AddNode<ChargeDecreaseCooldownForMonsters>(g), hCooldown, find);
		var findTarget = AddNode<FindTarget>(g);
		var hPerform = AddNode<PerformSkill>(g);
		var hWave = AddNode<CheckWaveState>(g);
		var hEnded = AddNode<SendTurnEnded>(g);
		Link(find, "OnFound", findTarget);
		Link(find, "caster", findTarget, "Unit");
		Link(find, "skill", findTarget, "skill");
		Link(findTarget, "OnFound", hPerform);
		Link(findTarget, "caster", hPerform, "caster");
		Link(findTarget, "target", hPerform, "target");
		Link(findTarget, "skill", hPerform, "skill");
		Link(hPerform, "OnSkillPerformed", hWave);
		// Each cast with the wave still running goes back to FindCaster, so monsters keep casting
		// until no caster or no target is found.
		Link(hWave, "OnWaveRunning", find);
		// Either lookup failing ends the monsters' turn and hands it on through AdvanceTurn.
		Link(find, "OnNotFound", hEnded);
		Link(findTarget, "OnNotFound", hEnded);
		GChain(hEnded, advance);
		Link(turn, "OnHostile", hStarted);
		Link(advance, "OnHostile", hStarted);

		// a wave won: the next one from the server, or the battle won
		var waveEnded = AddNode<SendWaveEnded>(g);
		var advanceWave = AddNode<AdvanceWave>(g);
		var request = AddNode<RequestWave>(g);
		var monsters = AddNode<InitMonsters>(g);
		// A battle won at a turn's start goes through the same wave end as a wave won by a cast,
		// so AdvanceWave decides between the next wave and the battle's end.
		foreach (Node n in new Node[] { fState, hState }) Link(n, "OnBattleWon", waveEnded);
		foreach (Node n in new Node[] { fWave, hWave }) Link(n, "OnWaveWon", waveEnded);
		GChain(waveEnded, advanceWave, request);
		Link(init, "playerId", request, "playerId");
		Link(init, "questId", request, "questId");
		Link(init, "encounterId", request, "encounterId");
		Link(advanceWave, "waveIndex", request, "waveIndex");
		// No node feeds floorIndex, so it is set directly to zero.
		request.getInputByTitle("floorIndex").Value = 0;
		// The monsters fetched go through InitMonsters to placeWave, which rejoins the start chain
		// at waveStarted.
		Link(request, "OnFinished", monsters);
		Link(request, "monsters", monsters, "Monsters");
		GChain(monsters, placeWave);
		var battleEnded = AddNode<SendBattleEnded>(g);
		battleEnded.winner = Relation.Friendly;
		var won = AddNode<RequestBattleWon>(g);
		// OnCompleted fires in place of a new request when AdvanceWave has no wave left.
		Link(advanceWave, "OnCompleted", battleEnded);
		GChain(battleEnded, won);
		Link(won, "OnFinished", AddNode<ShowBattleWon>(g));

		// all units down: revive for gems, or the battle lost
		var revive = GDialog(g, "popUpRevive");
		// Every losing outcome, at a turn's start or after a cast, opens the one revive popup;
		// PvPBattleGraph also finds this Dialog by its popUpId.
		foreach (Node n in new Node[] { fState, hState }) Link(n, "OnBattleLost", revive);
		foreach (Node n in new Node[] { fWave, hWave }) Link(n, "OnWaveLost", revive);
		IfDialogResult revived = GIfOk(g, revive);
		var battleRevive = AddNode<RequestBattleRevive>(g);
		Link(revived, "OnTrue", battleRevive);
		// A revive goes back to GetTurn, which starts whichever side's turn is current.
		Link(battleRevive, "OnFinished", turn);
		var lostEnded = AddNode<SendBattleEnded>(g);
		lostEnded.winner = Relation.Hostile;
		var lost = AddNode<RequestBattleLost>(g);
		Link(revived, "OnFalse", lostEnded);
		GChain(lostEnded, lost);
		Link(lost, "OnFinished", AddNode<ShowBattleLost>(g));

		// the menu (BattleScene.OnButtonMenu syncs OnPause): surrender, confirmed, leaves the battle
		var pause = GDialog(g, "popUpPause");
		GChain(AddNode<OnPause>(g), pause);
		var leave = GDialog(g, "leave");
		Link(GIfOk(g, pause), "OnTrue", leave);
		var left = AddNode<RequestBattleLost>(g);
		Link(GIfOk(g, leave), "OnTrue", left);
		var exit = AddNode<ExitBattle>(g);
		exit.state = BattleCompletionState.Left;
		Link(left, "OnFinished", exit);
		// Must come last, since it finds PlayPackMusic, SetMode,
		// ChargeDecreaseCooldownForMonsters, AdvanceTurn, SendWaveEnded and the revive Dialog
		// among the nodes added above.
		PvPBattleGraph(g, mode);
		return g;
	}

	/// <summary>
	/// Makes count children named name_index, such as hostile_0 to hostile_3; a count of zero gives
	/// an empty array.
	/// </summary>
	static GameObject[] PvePlaces(GameObject root, string name, int count)
	{
		var places = new GameObject[count];
		for (int i = 0; i < count; i++)
			places[i] = Child(root, name + "_" + i);
		return places;
	}

	/// <summary>
	/// A null click adds no listener, for buttons whose listener is added later or elsewhere.
	/// </summary>
	static Button PveButton(GameObject parent, string name, UnityAction click)
	{
		var b = Child<Button>(parent, name);
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	// a button that closes its popup with a result (PanelButton)
	static Button PveResult(GameObject popup, string name, DialogResult result, UnityAction click = null)
	{
		// The optional click is added as an ordinary listener, and the PanelButton carries the
		// result.
		Button b = PveButton(popup, name, click);
		b.gameObject.AddComponent<PanelButton>().result = result;
		return b;
	}

	/// <summary>
	/// The text defaults to empty, so labels start blank until their panel fills them.
	/// </summary>
	static T PveText<T>(GameObject parent, string name, string text = "") where T : Text
	{
		var t = Child<T>(parent, name);
		t.text = text;
		return t;
	}

	// a popup of the manager: hidden, its closing clip ends in hide2 as the popup animator's event
	static T PvePopup<T>(PanelManager manager, string id) where T : PanelPopUpHelper
	{
		GameObject go = Child(manager.gameObject, id, typeof(RectTransform), typeof(Animator), typeof(T));
		go.GetComponent<Animator>().clipEvents["OnClosing"] = "hide2";
		go.SetActive(false);
		var p = go.GetComponent<T>();
		// The id is also the child's name, so Dialog nodes, uiShowDialog calls and closeAllDialogs
		// all refer to the popup by it.
		p.popUpId = id;
		return p;
	}

	static PanelManager PvePopups()
	{
		// The Canvas sits on the manager's own object, with every popup created as one of its
		// children.
		GameObject go = Root("PanelManager", typeof(PanelManager), typeof(Canvas));
		var m = go.GetComponent<PanelManager>();
		m.scaleTo = 0.1f; // a popup slows the battle down as the project's TimeScaller does
		m.fader = Child<FadeScreenAnimation>(go, "fader");
		m.fader.image = m.fader.gameObject.AddComponent<Image>();

		var victory = PvePopup<UIPanelVictory>(m, "popUpVictory");
		GameObject v = victory.gameObject;
		victory.panelUnits = Child(v, "units");
		victory.panelRewards = Child(v, "rewards");
		victory.spawnerUnits = Child<UISpawner>(victory.panelUnits, "list");
		victory.spawnerUnits.prefab = Resources.Load<GameObject>("battle/victory_unit");
		victory.spawnerRewards = Child<UISpawner>(victory.panelRewards, "list");
		victory.spawnerRewards.prefab = Resources.Load<GameObject>("battle/victory_reward");
		victory.objectNoLoot = Child(victory.panelRewards, "no_loot");
		// The no-loot marker stays hidden until the victory panel shows it.
		victory.objectNoLoot.SetActive(false);
		victory.imageThumbnail = Child(v, "thumbnail", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		victory.textExpValue = PveText<Text>(v, "exp");
		victory.textCoinsValue = PveText<Text>(v, "gems");
		// Next both closes the victory popup with Ok and calls the panel's own handler.
		victory.buttonNext = PveResult(v, "bt_next", DialogResult.Ok, victory.OnButtonNextPressed);
		victory.buttonBack = PveButton(v, "bt_back", victory.OnButtonBackPressed);
		victory.animationOnNext = Child<Animator>(v, "chest");
		victory.animationOnNext.gameObject.SetActive(false);

		var defeat = PvePopup<UIPanelDefeat>(m, "popUpDefeat");
		defeat.buttonNext = PveResult(defeat.gameObject, "bt_next", DialogResult.Ok, defeat.OnButtonNextPressed);
		defeat.imageThumbnail = Child<Image>(defeat.gameObject, "thumbnail");

		var revive = PvePopup<UIPanelReviveParty>(m, "popUpRevive");
		revive.textHave = PveText<Text>(revive.gameObject, "have");
		revive.textRevive = PveText<Text>(revive.gameObject, "revive");
		revive.textDescription = PveText<Text>(revive.gameObject, "description");
		revive.buttonRevive = PveButton(revive.gameObject, "bt_revive", revive.OnPushedRevive);
		revive.buttonClose = PveResult(revive.gameObject, "bt_close", DialogResult.Cancel);

		// The premium popup is built as an AEPopup with its own id rather than through PvePopup,
		// so it gets no popUpId, no Animator event and is not hidden here.
		GameObject premium = Child(go, "popUpPremium", typeof(AEPopup), typeof(BuyPremiumPopUp));
		premium.GetComponent<AEPopup>().id = "buy_premium";
		premium.GetComponent<AEPopup>().voidItem = Child<tk2dUIItem>(premium, "bt_premium_close");
		PremiumPacks(premium);

		var pause = PvePopup<PanelPauseMenu>(m, "popUpPause");
		// Resume closes with Cancel and surrender with Ok; the pause check in BattleGraph follows
		// only Ok.
		PveResult(pause.gameObject, "bt_resume", DialogResult.Cancel);
		PveResult(pause.gameObject, "bt_surrender", DialogResult.Ok);
		// Options opens straight from the manager, on top of the pause popup.
		PveButton(pause.gameObject, "bt_options", () => m.uiShowDialog("popUpOptions"));

		var leave = PvePopup<PanelLeaveMenu>(m, "leave");
		PveResult(leave.gameObject, "bt_leave", DialogResult.Ok);
		PveResult(leave.gameObject, "bt_stay", DialogResult.Cancel);

		var options = PvePopup<UIPanelOptions>(m, "popUpOptions");
		GameObject o = options.gameObject;
		options.textAutoSkipValue = PveText<Text>(o, "autoskip");
		options.textSpeedValue = PveText<Text>(o, "speed");
		options.textMusicValue = PveText<Text>(o, "music");
		options.textSfxValue = PveText<Text>(o, "sfx");
		PveButton(o, "bt_autoskip", options.OnAutoSkipValueChanged);
		PveButton(o, "bt_speed", options.OnBattleSpeedValueChanged);
		PveButton(o, "bt_music", options.OnBattleMusicValueChanged);
		PveButton(o, "bt_sfx", options.OnBattleSfxValueChanged);
		PveResult(o, "bt_close", DialogResult.Ok);

		var inventory = PvePopup<UIPanelInventory>(m, "popUpInventory");
		inventory.spawnerPanelsItems = Child<UISpawner>(inventory.gameObject, "items");
		inventory.spawnerPanelsItems.prefab = Resources.Load<GameObject>("battle/inventory_item");
		inventory.buttonClose = PveResult(inventory.gameObject, "bt_close", DialogResult.Cancel);

		PveResult(PvePopup<PanelDialog>(m, "popUpBattleError").gameObject, "bt_ok", DialogResult.Ok);
		PveInfo(PvePopup<UIPanelMonsterInfo>(m, "popUpMonsterInfo"));
		var unitInfo = PvePopup<UIPanelUnitInfo>(m, "popUpUnitInfo");
		// PveInfo takes a UIPanelMonsterInfo, so the unit popup fills the same fields before its
		// own equipment slots.
		PveInfo(unitInfo);
		unitInfo.equippment = new UIEquippmentItemHelper[6];
		// Six equipment slots named eq_0 to eq_5, each with one white rarity colour.
		for (int i = 0; i < 6; i++)
		{
			var e = unitInfo.equippment[i] = Child<UIEquippmentItemHelper>(unitInfo.gameObject, "eq_" + i);
			e.imageIcon = Child(e.gameObject, "icon", typeof(Image), typeof(SpriteWithMask)).GetComponent<Image>();
			e.imageRarity = Child<Image>(e.gameObject, "rarity");
			e.rarityColors = new[] { Color.white };
		}
		PveButton(unitInfo.gameObject, "bt_left", unitInfo.OnPushedLeft);
		PveButton(unitInfo.gameObject, "bt_right", unitInfo.OnPushedRight);
		return m;
	}

	// the unit/monster info popup: its texts, stats, the skills/perks/effects tabs and their rows
	static void PveInfo(UIPanelMonsterInfo p)
	{
		// Fills the popup's texts, stats, tabs and skill list, with each text made blank by
		// PveText.
		GameObject go = p.gameObject;
		p.imageUnitThumbnail = Child<Image>(go, "thumbnail");
		p.imageUnitHp = Child<Image>(go, "hp_bar");
		p.spriteWithMaskTier = Child(go, "tier", typeof(Image), typeof(SpriteWithMask)).GetComponent<SpriteWithMask>();
		p.textUnitTitle = PveText<Text>(go, "title");
		p.textUnitLevel = PveText<Text>(go, "level");
		p.textHP = PveText<Text>(go, "hp");
		p.textHPTotal = PveText<Text>(go, "hp_total");
		p.textRace = PveText<Text>(go, "race");
		p.textClass = PveText<Text>(go, "class");
		p.panelDescription = Child(go, "description");
		p.textDescription = PveText<Text>(p.panelDescription, "text");
		p.panelStats = Child(go, "stats");
		p.textSTR = PveText<Text>(p.panelStats, "str");
		p.textINT = PveText<Text>(p.panelStats, "int");
		p.textDEX = PveText<Text>(p.panelStats, "dex");
		p.textVIT = PveText<Text>(p.panelStats, "vit");
		p.statsLabels = new Text[4];
		// Four stat labels, label_0 to label_3, sit beside the STR, INT, DEX and VIT values.
		for (int i = 0; i < 4; i++) p.statsLabels[i] = PveText<Text>(p.panelStats, "label_" + i);
		p.tabPages = new Toggle[3];
		for (int i = 0; i < 3; i++)
		{
			// Copying the loop index gives each listener its own tab; the loop variable alone
			// would read 3 in every listener once the loop ends.
			int tab = i;
			p.tabPages[i] = Child<Toggle>(go, new[] { "tab_skills", "tab_perks", "tab_effects" }[i]);
			PveText<Text>(p.tabPages[i].gameObject, "label");
			// Acting only while the toggle is on means a tab switched off by another calls
			// nothing.
			p.tabPages[i].onValueChanged.AddListener(() => { if (p.tabPages[tab].isOn) p.OnToggleChanged(tab); });
		}
		p.spawnerSkills = Child<UISpawner>(go, "skills");
		// The skill rows are the skill_info prefab made in Register_Pve.
		p.spawnerSkills.prefab = Resources.Load<GameObject>("battle/skill_info");
		p.spritesForSkillIcon = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
		PveButton(go, "bt_stats", p.toggleUnitStatsOrDescription);
		PveResult(go, "bt_close", DialogResult.Cancel);
	}

	// The prefabs the battle instantiates: unit and monster slots, the monsters' skins, the victory and inventory list items.
	static void Register_Pve()
	{
		// The message prefab comes first because the panels of both the unit and the monster slots
		// use it.
		var message = Prefab("battle/message");
		message.AddComponent<UIMessageItem>().textTitle = PveText<Text>(message, "text");

		var unit = Prefab("battle/slot_unit");
		unit.AddComponent<RectTransform>();
		var slot = unit.AddComponent<BattleSlotUnit>();
		unit.AddComponent<DragHelper>();
		var h = unit.AddComponent<SlotHelper>();
		slot.helper = h;
		slot.center = unit.transform;
		// This Button is the one Build_scene_pve rewires to the slot's OnTouchEnded when a unit is
		// added.
		h.selector = unit.AddComponent<Button>();
		h.imageThumbnail = Child<Image>(unit, "thumbnail");
		h.textHealth = PveText<Text>(unit, "hp");
		h.chargeBarHelper = Child<ChargeBarHelper>(unit, "charge");
		h.skillHelper = Child<SkillHelper>(unit, "skill");
		h.skillHelper.imageSkill = Child<Image>(h.skillHelper.gameObject, "icon");
		h.skillHelper.imageOverlay = Child<Image>(h.skillHelper.gameObject, "overlay");
		h.skillHelper.imageFrozen = Child<Image>(h.skillHelper.gameObject, "frozen");
		h.imageDeath = Child<Image>(unit, "death");
		h.imageSelection = Child<Image>(unit, "selection");
		h.imageInactive = Child<Image>(unit, "inactive");
		h.imageHpMask = Child<Image>(unit, "hp_mask");
		h.effectsHelper = Child<EffectsHelper>(unit, "effects");
		h.spriteWithMaskCooldown = Child(unit, "cooldown", typeof(Image), typeof(SpriteWithMask)).GetComponent<SpriteWithMask>();
		h.panelMessages = Child<UIPanelMessages>(unit, "messages");
		h.panelMessages.prefab = message;
		h.gameObjectRoot = unit;
		h.shaker = unit.AddComponent<SlotShaker>();

		var monster = Prefab("battle/slot_monster");
		var ms = monster.AddComponent<BattleSlotMonster>();
		var mh = monster.AddComponent<MonsterSlotHelper>();
		ms.helper = mh;
		ms.center = monster.transform;
		// The monster slot's Button is added without a stored field.
		monster.AddComponent<Button>();
		mh.Canvas = Child<Canvas>(monster, "canvas");
		GameObject c = mh.Canvas.gameObject;
		mh.monsterBar = Child(c, "bar", typeof(RectTransform));
		mh.imageHealth = Child<Image>(mh.monsterBar, "hp");
		mh.textCooldown = PveText<Text>(c, "cooldown");
		mh.groupIsCharged = Child(c, "charged", typeof(RendererOptionsAll));
		// The charged group stays hidden until a monster is charged.
		mh.groupIsCharged.SetActive(false);
		mh.groupIconIsCharged = Child(mh.groupIsCharged, "icon");
		// Three boss marks, boss_0 to boss_2, under the monster's canvas.
		mh.bossMarks = PvePlaces(c, "boss", 3);
		mh.selectedArrow = Child(c, "arrow");
		mh.imageBarOverlayAnim = Child<Animator>(mh.monsterBar, "overlay");
		mh.animatorRoot = Child<Animator>(c, "root");
		mh.animatorImmune = Child<Animator>(c, "immune");
		mh.shaker = monster.AddComponent<SlotShaker>();
		mh.effectsHelper = Child<EffectsHelper>(c, "effects");
		mh.messages = Child<UIPanelMessages>(c, "messages");
		mh.messages.prefab = message;

		foreach (string location in new[] { "forest", "crypt" })
			Prefab(string.Format("Packs/{0}/{0}", location)).AddComponent<UIPack>().music = new AudioClip { name = location, length = 60 };

		foreach (string skin in new[] { "wolf", "skeleton" })
		{
			// Each skin sits at monsters/name/name, with animation durations of 0.4 for Attack and
			// Death and 0.3 for Hit.
			var s = Prefab(string.Format("monsters/{0}/{0}", skin));
			s.AddComponent<MonsterSkinOptions>();
			s.AddComponent<UnitAudioCollection>();
			var spine = s.AddComponent<SkeletonAnimation>();
			spine.Durations["Attack"] = 0.4f;
			spine.Durations["Hit"] = 0.3f;
			spine.Durations["Death"] = 0.4f;
			s.AddComponent<BoxCollider2D>();
			s.AddComponent<ITouchable2D>();
		}

		var vu = Prefab("battle/victory_unit");
		var u = vu.AddComponent<UIPanelVictoryUnit>();
		u.textTitle = PveText<Text>(vu, "title");
		u.imageThumbnail = Child<Image>(vu, "thumbnail");
		u.levelUpAnimator = Child<Animator>(vu, "level_up");
		u.textLevelValue = PveText<Text>(vu, "level");
		u.textExpToNextLvLValue = PveText<Text>(vu, "exp_to_next");
		u.imageExperienceSlider = Child<Image>(vu, "exp");

		var vr = Prefab("battle/victory_reward");
		vr.AddComponent<CanvasGroup>();
		var r = vr.AddComponent<UIPanelVictoryReward>();
		r.helperItem = PveItemHelper(vr);
		r.textTitle = PveText<Text>(vr, "title");
		r.textDescription = PveText<Text>(vr, "description");
		r.textCount = PveText<Text>(vr, "count");

		// The skill_info prefab is the row the info popup's skill list spawns.
		var si = Prefab("battle/skill_info").AddComponent<UISkillInfo>();
		si.textSkillTitle = PveText<Text>(si.gameObject, "title");
		si.textSkillDescription = PveText<Text>(si.gameObject, "description");
		si.imageSkillIcon = Child(si.gameObject, "icon", typeof(Image), typeof(SpriteWithMask)).GetComponent<Image>();
		si.imageSkillIcon2 = Child(si.gameObject, "icon2", typeof(Image), typeof(SpriteWithMask)).GetComponent<Image>();
		si.imageTitleBar = Child<Image>(si.gameObject, "title_bar");
		si.imageSuperSkillGear = Child<Image>(si.gameObject, "gear");
		si.objectTime = Child(si.gameObject, "time");
		si.textTime = PveText<Text>(si.objectTime, "text");
		si.spritesSkillMods = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };

		var ii = Prefab("battle/inventory_item");
		// The PanelButton on the inventory item is left with its default result.
		ii.AddComponent<PanelButton>();
		ii.AddComponent<UIPanelInventoryItem>().helperItem = PveItemHelper(ii);
	}

	/// <summary>
	/// Shared by the victory reward and the inventory item: an item child with an icon, a rarity
	/// image with one white colour and a count text.
	/// </summary>
	static UIInventoryItemHelper PveItemHelper(GameObject parent)
	{
		var h = Child<UIInventoryItemHelper>(parent, "item");
		h.imageWithMask = Child(h.gameObject, "icon", typeof(Image), typeof(SpriteWithMask)).GetComponent<SpriteWithMask>();
		h.imageRarity = Child<Image>(h.gameObject, "rarity");
		h.textCount = PveText<Text>(h.gameObject, "count");
		h.rarityColors = new[] { Color.white };
		return h;
	}
}
