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

	static void Build_scene_pve()
	{
		GameObject root = Root("BattleScene", typeof(BattleController), typeof(BattleHandler), typeof(BattleConditionsController), typeof(ResourseAsyncLoaderController), typeof(BattleScene));
		var scene = root.GetComponent<BattleScene>();
		var controller = root.GetComponent<BattleController>();
		scene.resourceAsyncLoader = root.GetComponent<ResourseAsyncLoaderController>();
		scene.graph = BattleGraph();
		Child<SpriteManager>(root, "cooldown");
		controller.slotPrefab = Resources.Load<GameObject>("battle/slot_unit");
		controller.slotMonster = Resources.Load<GameObject>("battle/slot_monster");
		controller.friendlyUnitsSlots = Places(root, "friendly", 4);
		controller.hostileUnitsSlots = Places(root, "hostile", 4);
		controller.hostileMonstersSlots = Places(root, "monster", 5);
		controller.hostileMonstersSlots2 = Places(root, "monster2", 5);
		controller.listSlots = new[] { Slots.F0, Slots.F1, Slots.F2, Slots.F3, Slots.Hero };
		// the slot prefab's button calls the slot's OnTouchEnded (its inspector wiring)
		root.GetComponent<BattleHandler>().OnUnitAdded += slot =>
		{
			Button b = slot.GetComponent<Button>();
			b.onClick.RemoveAllListeners();
			b.onClick.AddListener(() => slot.OnTouchEnded(Vector2.zero));
		};

		PanelManager popups = PvePopups();

		GameObject panelGo = Root("BattlePanel", typeof(BattlePanel));
		var panel = panelGo.GetComponent<BattlePanel>();
		controller.battlePanel = panel;
		panel.buttonChangeTurn = Btn(panelGo, "bt_skip", panel.callPushedSkip);
		panel.buttonInventory = Btn(panelGo, "bt_inventory", () => popups.uiShowDialog("popUpInventory"));
		panel.buttonMenu = Btn(panelGo, "bt_menu", scene.OnButtonMenu);
		panel.buttonAutoFight = Child<Toggle>(panelGo, "bt_auto");
		panel.buttonAutoFight.onValueChanged.AddListener(panel.OnAutoFightValueChanged);
		panel.buttonInfo = Btn(panelGo, "bt_info", null);
		panel.buttonInfo.onClick.AddListener(panel.buttonInfo.gameObject.AddComponent<ButtonInfo>().OnPushed);
		panel.panelPvP = Child(panelGo, "pvp");
		panel.player = Child(panelGo, "player");
		Child<BattlePotionsHandler>(panelGo, "potions");

		GameObject bar = Root("TempChargeBar", typeof(TempChargeBar));
		bar.GetComponent<TempChargeBar>().skillIcon = Child(bar, "skill", typeof(Animator));
		bar.GetComponent<TempChargeBar>().helper = Child<ChargeBarHelper>(bar, "charge");

		if (SceneManager.sharedManager.userData == null)
			EnterWithConsoleBattle();
	}

	// Started with no battle: the console's `battle` command of BattleScene fetches one (Explore, inventory, party) and enters it.
	static void EnterWithConsoleBattle()
	{
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("playerId", string.Empty)))
		{
			PlayerInfo.sharedInstance.playerId = PvePlayer;
			PlayerInfo.sharedInstance.Save();
		}
		Action once = null;
		once = () =>
		{
			Host.BeforeFrame -= once;
			GameConsole.Instance.execute("battle " + PveQuest + "  " + PlayerPrefs.GetString("playerId", PvePlayer));
		};
		Host.BeforeFrame += once;
	}

	static T N<T>(Graph g) where T : Node
	{
		T n = ScriptableObject.CreateInstance<T>();
		n.title = typeof(T).Name;
		n.sortInputs();
		n.sortOutputs();
		n.graph = g;
		g.nodes.Add(n);
		return n;
	}

	// links an output of a to an input of b: a sync link, or a value b reads from a
	static void L(Node a, string output, Node b, string input = "Sync")
	{
		a.Link(b, a.getOutputByTitle(output).Id, b.getInputByTitle(input).Id);
	}

	static void Chain(params Node[] nodes)
	{
		for (int i = 1; i < nodes.Length; i++) L(nodes[i - 1], "Sync", nodes[i]);
	}

	static Dialog DialogNode(Graph g, string popUpId)
	{
		Dialog d = N<Dialog>(g);
		d.popUpId = popUpId;
		return d;
	}

	static IfDialogResult IfOk(Graph g, Dialog dialog)
	{
		IfDialogResult r = N<IfDialogResult>(g);
		r.checkResult = DialogResult.Ok;
		L(dialog, "OnResult", r);
		L(dialog, "result", r, "result");
		return r;
	}

	// The battle graph: start and first wave, the player's turn, the monsters' turn, waves, victory, defeat or revive, pause.
	static Graph BattleGraph()
	{
		Graph g = ScriptableObject.CreateInstance<Graph>();
		var mode = N<GetBattleMode>(g);
		var init = N<InitPvEBattle>(g);
		var turn = N<GetTurn>(g);
		var waveStarted = N<SendWaveStarted>(g);
		var placeWave = N<PlaceMonsters>(g);
		var started = N<SendBattleStarted>(g);
		started.relation = Relation.Friendly;
		L(N<Start>(g), "Sync", mode);
		L(mode, "OnPVE", init);
		L(mode, "battleInfo", init, "battleInfo");
		var place = N<PlaceMonsters>(g);
		Chain(init, N<InitMonsters>(g), place);
		var music = N<PlayPackMusic>(g);
		L(place, "OnMonstersPlaced", music);
		Chain(music, started, N<EnablePlayerInput>(g), waveStarted, N<ResetChargeForMonsters>(g), turn);
		L(placeWave, "OnMonstersPlaced", waveStarted);

		// the player's turn: a unit (or an item), its target, the skill (the super skill when charged)
		var fStarted = N<SendTurnStarted>(g);
		var fReset = N<ResetLocalEffects>(g);
		fReset.relation = Relation.Friendly;
		var fPassive = N<ApplyPassiveEffects>(g);
		fPassive.applyTo = Relation.Friendly;
		var fActive = N<ApplyActiveEffects>(g);
		fActive.applyTo = Relation.Friendly;
		var fConditions = N<CheckConditions>(g);
		fConditions.conditionsToCheck = new[] { ActionConditionTrigger.SLOT_HEALTH, ActionConditionTrigger.FRIENDLY, ActionConditionTrigger.HOSTILE };
		var fState = N<CheckBattleState>(g);
		Chain(fStarted, N<ResetMoved>(g), fReset, fPassive, fActive, fConditions, fState);
		var fMode = N<SetMode>(g);
		fMode.relation = Relation.Friendly;
		var select = N<SelectCasterOrItem>(g);
		L(fState, "OnBattleRunning", fMode);
		Chain(fMode, select);
		var charged = N<IsCharged>(g);
		var chargeReset = N<ChargeReset>(g);
		var target = N<SelectTarget>(g);
		var perform = N<PerformSkill>(g);
		var chargeDown = N<ChargeDecreaseCooldown>(g);
		var fWave = N<CheckWaveState>(g);
		var fCooldown = N<DecreaseCooldown>(g);
		fCooldown.relation = Relation.Friendly;
		var advance = N<AdvanceTurn>(g);
		L(select, "OnSelectedUnit", charged);
		L(select, "OnSelectedItem", charged);
		L(select, "caster", charged, "unit");
		L(select, "skill", charged, "itemSkill");
		L(charged, "OnCharged", chargeReset);
		L(charged, "unit", chargeReset, "unit");
		L(charged, "Sync", target);
		L(select, "caster", target, "Unit");
		L(target, "OnSelected", perform);
		L(target, "caster", perform, "caster");
		L(target, "target", perform, "target");
		L(charged, "updatedSkill", perform, "skill");
		L(target, "OnDeselected", select);
		L(target, "OnSkipped", fCooldown);
		L(select, "OnSkipped", fCooldown);
		L(perform, "OnSkillPerformed", chargeDown);
		L(select, "caster", chargeDown, "unit");
		Chain(chargeDown, fWave);
		L(fWave, "OnWaveRunning", select);
		Chain(fCooldown, N<SendTurnEnded>(g), advance);
		L(turn, "OnFriendly", fStarted);
		L(advance, "OnFriendly", fStarted);

		// the monsters' turn: each monster that can move casts on the target it finds
		var hStarted = N<SendTurnStarted>(g);
		var hReset = N<ResetLocalEffects>(g);
		hReset.relation = Relation.Hostile;
		var hPassive = N<ApplyPassiveEffects>(g);
		hPassive.applyTo = Relation.Hostile;
		var hActive = N<ApplyActiveEffects>(g);
		hActive.applyTo = Relation.Hostile;
		var hState = N<CheckBattleState>(g);
		Chain(hStarted, N<ResetMoved>(g), hReset, hPassive, hActive, hState);
		var hMode = N<SetMode>(g);
		hMode.relation = Relation.Hostile;
		var find = N<FindCaster>(g);
		find.casterRelation = Relation.Hostile;
		L(hState, "OnBattleRunning", hMode);
		Chain(hMode, N<ChargeDecreaseCooldownForMonsters>(g), find);
		var findTarget = N<FindTarget>(g);
		var hPerform = N<PerformSkill>(g);
		var hWave = N<CheckWaveState>(g);
		var hCooldown = N<DecreaseCooldown>(g);
		hCooldown.relation = Relation.Hostile;
		L(find, "OnFound", findTarget);
		L(find, "caster", findTarget, "Unit");
		L(find, "skill", findTarget, "skill");
		L(findTarget, "OnFound", hPerform);
		L(findTarget, "caster", hPerform, "caster");
		L(findTarget, "target", hPerform, "target");
		L(findTarget, "skill", hPerform, "skill");
		L(hPerform, "OnSkillPerformed", hWave);
		L(hWave, "OnWaveRunning", find);
		L(find, "OnNotFound", hCooldown);
		L(findTarget, "OnNotFound", hCooldown);
		Chain(hCooldown, N<SendTurnEnded>(g), advance);
		L(turn, "OnHostile", hStarted);
		L(advance, "OnHostile", hStarted);

		// a wave won: the next one from the server, or the battle won
		var waveEnded = N<SendWaveEnded>(g);
		var advanceWave = N<AdvanceWave>(g);
		var request = N<RequestWave>(g);
		var monsters = N<InitMonsters>(g);
		foreach (Node n in new Node[] { fState, hState }) L(n, "OnBattleWon", waveEnded);
		foreach (Node n in new Node[] { fWave, hWave }) L(n, "OnWaveWon", waveEnded);
		Chain(waveEnded, advanceWave, request);
		L(init, "playerId", request, "playerId");
		L(init, "questId", request, "questId");
		L(init, "encounterId", request, "encounterId");
		L(advanceWave, "waveIndex", request, "waveIndex");
		request.getInputByTitle("floorIndex").Value = 0;
		L(request, "OnFinished", monsters);
		L(request, "monsters", monsters, "Monsters");
		Chain(monsters, placeWave);
		var battleEnded = N<SendBattleEnded>(g);
		battleEnded.winner = Relation.Friendly;
		var won = N<RequestBattleWon>(g);
		L(advanceWave, "OnCompleted", battleEnded);
		Chain(battleEnded, won);
		L(won, "OnFinished", N<ShowBattleWon>(g));

		// all units down: revive for gems, or the battle lost
		var revive = DialogNode(g, "popUpRevive");
		foreach (Node n in new Node[] { fState, hState }) L(n, "OnBattleLost", revive);
		foreach (Node n in new Node[] { fWave, hWave }) L(n, "OnWaveLost", revive);
		IfDialogResult revived = IfOk(g, revive);
		var battleRevive = N<RequestBattleRevive>(g);
		L(revived, "OnTrue", battleRevive);
		L(battleRevive, "OnFinished", turn);
		var lostEnded = N<SendBattleEnded>(g);
		lostEnded.winner = Relation.Hostile;
		var lost = N<RequestBattleLost>(g);
		L(revived, "OnFalse", lostEnded);
		Chain(lostEnded, lost);
		L(lost, "OnFinished", N<ShowBattleLost>(g));

		// the menu (BattleScene.OnButtonMenu syncs OnPause): surrender, confirmed, leaves the battle
		var pause = DialogNode(g, "popUpPause");
		Chain(N<OnPause>(g), pause);
		var leave = DialogNode(g, "leave");
		L(IfOk(g, pause), "OnTrue", leave);
		var left = N<RequestBattleLost>(g);
		L(IfOk(g, leave), "OnTrue", left);
		var exit = N<ExitBattle>(g);
		exit.state = BattleCompletionState.Left;
		L(left, "OnFinished", exit);
		return g;
	}

	static GameObject[] Places(GameObject root, string name, int count)
	{
		var places = new GameObject[count];
		for (int i = 0; i < count; i++)
			places[i] = Child(root, name + "_" + i);
		return places;
	}

	static Button Btn(GameObject parent, string name, UnityAction click)
	{
		var b = Child<Button>(parent, name);
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	// a button that closes its popup with a result (PanelButton)
	static Button Result(GameObject popup, string name, DialogResult result, UnityAction click = null)
	{
		Button b = Btn(popup, name, click);
		b.gameObject.AddComponent<PanelButton>().result = result;
		return b;
	}

	static T Text<T>(GameObject parent, string name, string text = "") where T : Text
	{
		var t = Child<T>(parent, name);
		t.text = text;
		return t;
	}

	// a popup of the manager: hidden, its closing clip ends in hide2 as the popup animator's event
	static T Popup<T>(PanelManager manager, string id) where T : PanelPopUpHelper
	{
		GameObject go = Child(manager.gameObject, id, typeof(RectTransform), typeof(Animator), typeof(T));
		go.GetComponent<Animator>().clipEvents["OnClosing"] = "hide2";
		go.SetActive(false);
		var p = go.GetComponent<T>();
		p.popUpId = id;
		return p;
	}

	static PanelManager PvePopups()
	{
		GameObject go = Root("PanelManager", typeof(PanelManager));
		var m = go.GetComponent<PanelManager>();
		m.panels = new System.Collections.Generic.List<PanelPopUpHelper>();
		m.fader = Child<FadeScreenAnimation>(go, "fader");
		m.fader.image = m.fader.gameObject.AddComponent<Image>();

		var victory = Popup<UIPanelVictory>(m, "popUpVictory");
		GameObject v = victory.gameObject;
		victory.panelUnits = Child(v, "units");
		victory.panelRewards = Child(v, "rewards");
		victory.spawnerUnits = Child<UISpawner>(victory.panelUnits, "list");
		victory.spawnerUnits.prefab = Resources.Load<GameObject>("battle/victory_unit");
		victory.spawnerRewards = Child<UISpawner>(victory.panelRewards, "list");
		victory.spawnerRewards.prefab = Resources.Load<GameObject>("battle/victory_reward");
		victory.objectNoLoot = Child(victory.panelRewards, "no_loot");
		victory.objectNoLoot.SetActive(false);
		victory.imageThumbnail = Child(v, "thumbnail", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		victory.textExpValue = Text<Text>(v, "exp");
		victory.textCoinsValue = Text<Text>(v, "gems");
		victory.buttonNext = Result(v, "bt_next", DialogResult.Ok, victory.OnButtonNextPressed);
		victory.buttonBack = Btn(v, "bt_back", victory.OnButtonBackPressed);
		victory.animationOnNext = Child<Animator>(v, "chest");
		victory.animationOnNext.gameObject.SetActive(false);

		var defeat = Popup<UIPanelDefeat>(m, "popUpDefeat");
		defeat.buttonNext = Result(defeat.gameObject, "bt_next", DialogResult.Ok, defeat.OnButtonNextPressed);
		defeat.imageThumbnail = Child<Image>(defeat.gameObject, "thumbnail");

		var revive = Popup<UIPanelReviveParty>(m, "popUpRevive");
		revive.textHave = Text<Text>(revive.gameObject, "have");
		revive.textRevive = Text<Text>(revive.gameObject, "revive");
		revive.textDescription = Text<Text>(revive.gameObject, "description");
		revive.buttonRevive = Btn(revive.gameObject, "bt_revive", revive.OnPushedRevive);
		revive.buttonClose = Result(revive.gameObject, "bt_close", DialogResult.Cancel);

		GameObject premium = Child(go, "popUpPremium", typeof(AEPopup), typeof(BuyPremiumPopUp));
		premium.GetComponent<AEPopup>().id = "buy_premium";
		premium.GetComponent<AEPopup>().voidItem = Child<tk2dUIItem>(premium, "bt_premium_close");

		var pause = Popup<PanelPauseMenu>(m, "popUpPause");
		Result(pause.gameObject, "bt_resume", DialogResult.Cancel);
		Result(pause.gameObject, "bt_surrender", DialogResult.Ok);
		Btn(pause.gameObject, "bt_options", () => m.uiShowDialog("popUpOptions"));

		var leave = Popup<PanelLeaveMenu>(m, "leave");
		Result(leave.gameObject, "bt_leave", DialogResult.Ok);
		Result(leave.gameObject, "bt_stay", DialogResult.Cancel);

		var options = Popup<UIPanelOptions>(m, "popUpOptions");
		GameObject o = options.gameObject;
		options.textAutoSkipValue = Text<Text>(o, "autoskip");
		options.textSpeedValue = Text<Text>(o, "speed");
		options.textMusicValue = Text<Text>(o, "music");
		options.textSfxValue = Text<Text>(o, "sfx");
		Btn(o, "bt_autoskip", options.OnAutoSkipValueChanged);
		Btn(o, "bt_speed", options.OnBattleSpeedValueChanged);
		Btn(o, "bt_music", options.OnBattleMusicValueChanged);
		Btn(o, "bt_sfx", options.OnBattleSfxValueChanged);
		Result(o, "bt_close", DialogResult.Ok);

		var inventory = Popup<UIPanelInventory>(m, "popUpInventory");
		inventory.spawnerPanelsItems = Child<UISpawner>(inventory.gameObject, "items");
		inventory.spawnerPanelsItems.prefab = Resources.Load<GameObject>("battle/inventory_item");
		inventory.buttonClose = Result(inventory.gameObject, "bt_close", DialogResult.Cancel);

		Result(Popup<PanelDialog>(m, "popUpBattleError").gameObject, "bt_ok", DialogResult.Ok);
		return m;
	}

	// The prefabs the battle instantiates: unit and monster slots, the monsters' skins, the victory and inventory list items.
	static void Register_Pve()
	{
		var unit = Prefab("battle/slot_unit");
		unit.AddComponent<RectTransform>();
		var slot = unit.AddComponent<BattleSlotUnit>();
		var h = unit.AddComponent<SlotHelper>();
		slot.helper = h;
		slot.center = unit.transform;
		h.selector = unit.AddComponent<Button>();
		h.imageThumbnail = Child<Image>(unit, "thumbnail");
		h.textHealth = Text<Text>(unit, "hp");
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
		h.gameObjectRoot = unit;
		h.shaker = unit.AddComponent<SlotShaker>();

		var monster = Prefab("battle/slot_monster");
		var ms = monster.AddComponent<BattleSlotMonster>();
		var mh = monster.AddComponent<MonsterSlotHelper>();
		ms.helper = mh;
		ms.center = monster.transform;
		monster.AddComponent<Button>();
		mh.Canvas = Child<Canvas>(monster, "canvas");
		GameObject c = mh.Canvas.gameObject;
		mh.monsterBar = Child(c, "bar", typeof(RectTransform));
		mh.imageHealth = Child<Image>(mh.monsterBar, "hp");
		mh.textCooldown = Text<Text>(c, "cooldown");
		mh.groupIsCharged = Child(c, "charged", typeof(RendererOptionsAll));
		mh.groupIsCharged.SetActive(false);
		mh.groupIconIsCharged = Child(mh.groupIsCharged, "icon");
		mh.bossMarks = Places(c, "boss", 3);
		mh.selectedArrow = Child(c, "arrow");
		mh.imageBarOverlayAnim = Child<Animator>(mh.monsterBar, "overlay");
		mh.animatorRoot = Child<Animator>(c, "root");
		mh.animatorImmune = Child<Animator>(c, "immune");
		mh.shaker = monster.AddComponent<SlotShaker>();
		mh.effectsHelper = Child<EffectsHelper>(c, "effects");
		mh.messages = Child<UIPanelMessages>(c, "messages");

		foreach (string skin in new[] { "wolf", "skeleton" })
		{
			var s = Prefab(string.Format("monsters/{0}/{0}", skin));
			s.AddComponent<MonsterSkinOptions>();
			s.AddComponent<BoxCollider2D>();
			s.AddComponent<ITouchable2D>();
		}

		var vu = Prefab("battle/victory_unit");
		var u = vu.AddComponent<UIPanelVictoryUnit>();
		u.textTitle = Text<Text>(vu, "title");
		u.imageThumbnail = Child<Image>(vu, "thumbnail");
		u.levelUpAnimator = Child<Animator>(vu, "level_up");
		u.textLevelValue = Text<Text>(vu, "level");
		u.textExpToNextLvLValue = Text<Text>(vu, "exp_to_next");
		u.imageExperienceSlider = Child<Image>(vu, "exp");

		var vr = Prefab("battle/victory_reward");
		vr.AddComponent<CanvasGroup>();
		var r = vr.AddComponent<UIPanelVictoryReward>();
		r.helperItem = ItemHelper(vr);
		r.textTitle = Text<Text>(vr, "title");
		r.textDescription = Text<Text>(vr, "description");
		r.textCount = Text<Text>(vr, "count");

		var ii = Prefab("battle/inventory_item");
		ii.AddComponent<PanelButton>();
		ii.AddComponent<UIPanelInventoryItem>().helperItem = ItemHelper(ii);
	}

	// an object registered as a prefab at the path (out of the scene) before its parts are added
	static GameObject Prefab(string path)
	{
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Resources.Register(path, go);
		return go;
	}

	static UIInventoryItemHelper ItemHelper(GameObject parent)
	{
		var h = Child<UIInventoryItemHelper>(parent, "item");
		h.imageWithMask = Child(h.gameObject, "icon", typeof(Image), typeof(SpriteWithMask)).GetComponent<SpriteWithMask>();
		h.imageRarity = Child<Image>(h.gameObject, "rarity");
		h.textCount = Text<Text>(h.gameObject, "count");
		h.rarityColors = new[] { Color.white };
		return h;
	}
}
