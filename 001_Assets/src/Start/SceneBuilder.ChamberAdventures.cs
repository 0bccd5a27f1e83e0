/*
 * Sets SceneAdventures' references from a chamber's children, reached by name. Each part of the
 * chamber is wired in turn: labels, the encounter sample, the squad slots and then every popup's
 * buttons. AdvButton binds a named button to an AdventuresButton action. The other static builders
 * set up the repeated parts, and the list rows they produce are named by CloneName.
 * Register_EncounterIcons fills the table of cover icons.
 */
using UnityEngine;
using TMPro;

// The Adventures chamber: the quest's title bar, the encounter grid (cells cloned from encounterSample),
// the squad bar, and the popups the chamber opens by id; the inv_full and receive_equip_item popups sit
// outside every chamber (the Vault shows inv_full too).
public static partial class SceneBuilder
{
	static partial void BuildChamber_Adventures(GameObject chamber)
	{
		// The chamber must already carry SceneAdventures, and every field below is set on that
		// component.
		SceneAdventures adv = chamber.GetComponent<SceneAdventures>();
		adv.camMain = Child<Camera>(chamber, "cam_adv");
		adv.bsc = ChCalc(chamber);

		// The title bar's labels are taken from under top_adv rather than from the chamber root.
		adv.top_adv = Child(chamber, "top_adv");
		adv.quest_icon = Child<tk2dSprite>(adv.top_adv, "quest_icon");
		adv.lb_qtitle = Child<TextMeshPro>(adv.top_adv, "lb_qtitle");
		adv.lb_qtimer = Child(adv.top_adv, "lb_qtimer", typeof(MeshRenderer), typeof(TextMeshPro)).GetComponent<TextMeshPro>();
		adv.lb_quest_dificulty = Child<TextMeshPro>(adv.top_adv, "lb_quest_dificulty");
		adv.lb_quest_floor = Child<TextMeshPro>(adv.top_adv, "lb_quest_floor");
		adv.top_info = Child(chamber, "top_info");
		// The info bar starts hidden.
		adv.top_info.SetActive(false);

		adv.encs = Child(chamber, "encs");
		adv.enc_bg1 = Child<tk2dSlicedSprite>(adv.encs, "enc_bg1");
		adv.enc_bg2 = Child<tk2dSlicedSprite>(adv.encs, "enc_bg2");
		// The grid's root transform and the encounter sample both sit under encs.
		adv.encsRoot = Child(adv.encs, "encs_root").transform;
		adv.encounterSample = EncounterSample(adv.encs);
		adv.trap_immune_sample = Child<SkeletonAnimation>(chamber, "trap_immune");
		// The trap-immune animation is kept as a hidden sample.
		adv.trap_immune_sample.gameObject.SetActive(false);

		adv.squad = Child(chamber, "squad");
		// There are five fixed slots, squad_unit_0 to squad_unit_4, each built by SquadUnit.
		adv.squadUnits = new AdventureSquadUnit[5];
		for (int i = 0; i < adv.squadUnits.Length; i++)
			adv.squadUnits[i] = SquadUnit(adv.squad, i);

		// alarm_start keeps a reference to its timer label, while alarm_end needs only its OK
		// button.
		GameObject p = Popup(chamber, "alarm_start");
		adv.lb_qpoptimer = Child<TextMeshPro>(p, "lb_qpoptimer");
		AdvButton(p, "bt_alarm_start_ok", AdventuresButton.Action.DismissAlarmStart);
		AdvButton(Popup(chamber, "alarm_end"), "bt_alarm_end_ok", AdventuresButton.Action.DismissAlarmEnd);

		// the trap popup reads its AEPopup at Start: it comes before the AEPopup, which hides the popup at its own Start
		p = Popup(chamber, "trap", typeof(AdventureTrapPopUp));
		AdventureTrapPopUp trap = p.GetComponent<AdventureTrapPopUp>();
		trap.lb_skill_name = Child<TextMeshPro>(p, "lb_skill_name");
		trap.lb_skill_desc = Child<TextMeshPro>(p, "lb_skill_desc");
		trap.skill_icon = IconRenderer(p, "skill_icon");
		trap.unit_icon = IconRenderer(p, "unit_icon");
		AdvButton(p, "bt_trap_ok", AdventuresButton.Action.DismissTrap);
		AdvButton(p, "bt_trap_details", AdventuresButton.Action.ShowTrapDetails);
		AdvButton(Popup(chamber, "trap_immune"), "bt_trap_immune_ok", AdventuresButton.Action.TrapImmuneDismiss);

		p = Popup(chamber, "leave");
		Child<TextMeshPro>(p, "lb_leave").text = "adv_pop_leave_desc";
		AdvButton(p, "bt_leave_yes", AdventuresButton.Action.DismissLeave_Leave);
		AdvButton(p, "bt_leave_no", AdventuresButton.Action.DismissLeave);

		p = Popup(chamber, "defeat");
		Child<TextMeshPro>(p, "lb_defeat").text = "adv_pop_defeat_desc";
		AdvButton(p, "bt_defeat_ok", AdventuresButton.Action.DismissDefeat_Leave);

		p = Popup(chamber, "descend");
		// descend and quest_complete_not_clear each keep their own key icon in a separate field on
		// the scene.
		adv.icon_key_descend = IconRenderer(p, "icon_key");
		AdvButton(p, "bt_descend", AdventuresButton.Action.Descend);
		AdvButton(p, "bt_descend_no", AdventuresButton.Action.DismissDescend);

		p = Popup(chamber, "floor_cleared");
		adv.lb_floor_clear_exp_earned = Child<TextMeshPro>(p, "lb_exp_earned");
		adv.lb_floor_clear_exp_to_next_lvl = Child<TextMeshPro>(p, "lb_exp_to_next_lvl");
		AdvButton(p, "bt_floor_cleared_ok", AdventuresButton.Action.FloorClearedDismiss);

		p = Popup(chamber, "received_unit");
		// received_unit gets no buttons here; only its unit icon is kept.
		adv.received_unit_icon = IconRenderer(p, "icon_unit");

		p = Popup(chamber, "quest_complete_not_clear");
		adv.lb_qst_complete_not_clear_ttl = Child<TextMeshPro>(p, "lb_title");
		adv.icon_key_qst_complete_not_clear = IconRenderer(p, "icon_key");
		AdvButton(p, "bt_stay", AdventuresButton.Action.QuestCompleteNotClear_Stay);
		AdvButton(p, "bt_leave_quest", AdventuresButton.Action.QuestCompleteNotClear_Leave);

		p = Popup(chamber, "ambush");
		// AdvButton returns the button, so the fight button's own children can be reached from it.
		AdventuresButton fight = AdvButton(p, "bt_fight", AdventuresButton.Action.Fight);
		Child(fight.gameObject, "label");
		Child<tk2dSprite>(fight.gameObject, "glow");
		AdvButton(p, "bt_ambush_no", AdventuresButton.Action.DismissAmbush);
		AdvButton(Popup(chamber, "treasure"), "bt_treasure_ok", AdventuresButton.Action.DismissTreasure);
		AdvButton(Popup(chamber, "explore"), "bt_explore_ok", AdventuresButton.Action.DismissExplore);

		p = Popup(chamber, "teleport");
		// AdventureTeleportPopup is added after Popup returns, so unlike the trap popup it comes
		// after the AEPopup on the object.
		AdventureTeleportPopup tp = p.AddComponent<AdventureTeleportPopup>();
		tp.lb_price = Child<TextMeshPro>(p, "lb_price");
		AdvButton(p, "bt_teleport_yes", AdventuresButton.Action.DoTeleport);
		AdvButton(p, "bt_teleport_no", AdventuresButton.Action.DismissTeleport);

		// quest_complete and use_potion are filled in by their own builders below.
		QuestCompletePopup(Popup(chamber, "quest_complete"));
		PotionPopup(Popup(chamber, "use_potion"));

		// outside every chamber: shown by the Adventures and the Vault
		p = Root("inv_full", typeof(AEPopup));
		p.GetComponent<AEPopup>().id = "inv_full";
		// The inventory-count label is stored on SceneAdventures even though the popup sits
		// outside the chamber.
		adv.lb_inv_count_max = Child<TextMeshPro>(p, "lb_inv_count_max");
		AdvButton(p, "bt_inv_full_ok", AdventuresButton.Action.DismissInventoryFull);

		p = Root("receive_equip_item", typeof(AEPopup));
		p.GetComponent<AEPopup>().id = "receive_equip_item";
		// The received-item popup gets its component here with equip set, and its OK button is
		// pointed back at that component.
		AEItemReceivedPopup rp = p.AddComponent<AEItemReceivedPopup>();
		rp.equip = true;
		rp.icon = IconRenderer(p, "icon");
		rp.rarity = Child<tk2dSprite>(p, "rarity");
		rp.lb_title = Child<TextMeshPro>(p, "lb_title");
		rp.lb_desc = Child<TextMeshPro>(p, "lb_desc");
		var equipOk = ChBt<AEItemReceivedPopupButton>(p, "bt_receive_equip_ok");
		equipOk.popup = rp;
		equipOk.glow = Child<tk2dSprite>(equipOk.gameObject, "glow");	// the tutorial lights the one with a glow
	}

	/// <summary>
	/// Wires one named child as an AdventuresButton with the given action and returns it so callers
	/// can reach its children. Unlike SmithButton, it stores no glow.
	/// </summary>
	static AdventuresButton AdvButton(GameObject parent, string name, AdventuresButton.Action action)
	{
		AdventuresButton bt = ChBt<AdventuresButton>(parent, name);
		bt.action = action;
		return bt;
	}

	// One cell of the grid: the encounter (tapped once uncovered) under its cover button.
	static QuestEncounterUI EncounterSample(GameObject parent)
	{
		// The cell sample is the child enc under encs, and its sprite and TapName are added to
		// that same object.
		QuestEncounterUI enc = ChBt<QuestEncounterUI>(parent, "enc");
		enc.gameObject.AddComponent<tk2dSprite>();
		enc.gameObject.AddComponent<TapName>();
		// The sample is hidden at once, so it does not show itself; its children below are wired
		// while it is inactive.
		enc.gameObject.SetActive(false);
		GameObject icon = Child(enc.gameObject, "icon", typeof(MeshRenderer), typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		// The icon child carries the sprite animator, and the open clips below are registered on
		// it by name.
		enc.icon = icon.GetComponent<tk2dSpriteAnimator>();
		// a monster's and a boss's skull opening (the tutorial waits for their last frames)
		enc.icon.ClipFrames["enc_open_monster"] = Frames("SkullV2_", 44);
		enc.icon.ClipFrames["enc_open_boss"] = Frames("skull boss_", 24);
		enc.glow = Child<tk2dSprite>(enc.gameObject, "glow");
		enc.ps_open_chest_sample = Child<ParticleSystem>(enc.gameObject, "ps_open_chest");
		enc.ps_trap_smoke_sample = Child<ParticleSystem>(enc.gameObject, "ps_trap_smoke");
		enc.completeEncAtlas = Child<tk2dSpriteCollectionData>(enc.gameObject, "complete_atlas");
		// These four definitions carry only a name, and their order fixes each one's index:
		// complete_boss is index 2.
		string[] done = { "complete_chest", "complete_trap", "complete_boss", "complete_monster" };
		enc.completeEncAtlas.spriteDefinitions = System.Array.ConvertAll(done, n => new tk2dSpriteDefinition { name = n });

		// The cover is a child of the cell, so it moves with the cell and is copied with it.
		QuestEncounterCoverButton cover = ChBt<QuestEncounterCoverButton>(enc.gameObject, "cover");
		cover.Active = false;
		cover.gameObject.AddComponent<tk2dSprite>();
		cover.icon_blocked = Child<tk2dSprite>(cover.gameObject, "icon_blocked").gameObject;
		cover.glow = Child<tk2dSprite>(cover.gameObject, "glow");
		cover.ps_door_glow_sample = Child<ParticleSystem>(cover.gameObject, "ps_door_glow");
		cover.ps_trap_explosion_sample = Child<ParticleSystem>(cover.gameObject, "ps_trap_explosion");
		// The crack child holds its particle system, is hidden, and is the only entry of
		// crack_samples.
		GameObject crack = Child(cover.gameObject, "crack");
		Child<ParticleSystem>(crack, "ps_crack");
		crack.SetActive(false);
		cover.crack_samples = new[] { crack };
		enc.bt_cover = cover;
		return enc;
	}

	/// <summary>
	/// Builds count frame names with a five-digit zero-padded index: ("skull boss_", 24) gives
	/// skull boss_00000 through skull boss_00023.
	/// </summary>
	static string[] Frames(string name, int count)
	{
		string[] frames = new string[count];
		for (int i = 0; i < count; i++) frames[i] = name + i.ToString("00000");
		return frames;
	}

	static AdventureSquadUnit SquadUnit(GameObject parent, int i)
	{
		// Slot i is the child squad_unit_i with the menu button bt_unit_i; for i = 2 these are
		// squad_unit_2 and bt_unit_2.
		GameObject go = Child(parent, "squad_unit_" + i);
		AdventureSquadUnit unit = go.AddComponent<AdventureSquadUnit>();
		unit.glow = Child(go, "glow", typeof(tk2dSprite));
		unit.dead = Child(go, "dead");
		unit.icon = IconRenderer(go, "icon");
		unit.lb_hp = Child<TextMeshPro>(go, "lb_hp");
		unit.hpBar = Child<HPBarHandler>(go, "hp_bar");
		unit.hpBar.mask = Child<UnityEngine.UI.Image>(unit.hpBar.gameObject, "mask");
		// Each unit's effect list is an AEScrollViewHandler whose rows are clones of the effect
		// child, which carries a SpriteRenderer.
		unit.scrollEffects = Scroll(go, "effects", null, 4, 1);
		unit.scrollEffects.rowSample = Child(unit.scrollEffects.gameObject, "effect", typeof(SpriteRenderer));
		unit.bt_menu = ChBt<AdventureSquadUnitButton>(go, "bt_unit_" + i);
		// The button keeps a back reference to its unit and accepts double and long clicks as well
		// as taps.
		unit.bt_menu.sunit = unit;
		unit.bt_menu.allowDoubleClick = true;
		unit.bt_menu.allowLongClick = true;
		return unit;
	}

	static void QuestCompletePopup(GameObject p)
	{
		AdventureQuestCompletePopUp qc = p.AddComponent<AdventureQuestCompletePopUp>();
		// Reward rows are clones of a non-full reward item inside the rewards list, while
		// reward_full is a single item outside it with isFull set.
		qc.scrollView = Scroll(p, "rewards", null, 4, 1);
		qc.scrollView.rowSample = RewardItem(qc.scrollView.gameObject, "reward", false).gameObject;
		// With CloneName, the clones are named reward, reward_1, reward_2 and so on.
		qc.scrollView.rowSample.AddComponent<CloneName>();
		qc.fullItem = RewardItem(p, "reward_full", true);
		// The experience labels sit one level down, under exp_earn and exp_next.
		qc.lb_exp_earn = Child<TextMeshPro>(Child(p, "exp_earn"), "lb_exp_earn");
		qc.lb_exp_to_next_lvl = Child<TextMeshPro>(Child(p, "exp_next"), "lb_exp_to_next_lvl");
		AdvButton(p, "bt_quest_complete_ok", AdventuresButton.Action.DismissCompleteQuest);
	}

	static AdventureQuestCompleteUIItem RewardItem(GameObject parent, string name, bool full)
	{
		AdventureQuestCompleteUIItem it = ChBt<AdventureQuestCompleteUIItem>(parent, name);
		it.isFull = full;
		it.icon = IconRenderer(it.gameObject, "icon");
		it.rarity = Child<tk2dSprite>(it.gameObject, "rarity");
		it.lb_title = Child<TextMeshPro>(it.gameObject, "lb_title");
		it.lb_count = Child<TextMeshPro>(it.gameObject, "lb_count");
		// The three description labels, lb_desc1 to lb_desc3, are stored in that order.
		it.lb_descs = new[] { Child<TextMeshPro>(it.gameObject, "lb_desc1"), Child<TextMeshPro>(it.gameObject, "lb_desc2"), Child<TextMeshPro>(it.gameObject, "lb_desc3") };
		return it;
	}

	static void PotionPopup(GameObject p)
	{
		SquadUsePotionPopUp sp = p.AddComponent<SquadUsePotionPopUp>();
		sp.scrollView = Scroll(p, "potions", null, 4, 1);
		// The potion row is fully wired before it becomes the list's rowSample, so every clone
		// carries its icon, labels, selection mark and glow.
		SquadUsePotionPopupItemUI row = ChBt<SquadUsePotionPopupItemUI>(sp.scrollView.gameObject, "potion");
		row.icon = IconRenderer(row.gameObject, "icon");
		row.lb_title = Child<TextMeshPro>(row.gameObject, "lb_title");
		row.lb_count = Child<TextMeshPro>(row.gameObject, "lb_count");
		row.icon_selected = Child(row.gameObject, "icon_selected");
		row.glow = Child<tk2dSprite>(row.gameObject, "glow");
		sp.scrollView.rowSample = row.gameObject;
		row.gameObject.AddComponent<CloneName>();
		// bt_drink keeps the default action of SquadUsePotionPopupButton; only bt_potion_cancel
		// sets one, Cancel.
		SquadUsePotionPopupButton drink = ChBt<SquadUsePotionPopupButton>(p, "bt_drink");
		drink.glow = Child<tk2dSprite>(drink.gameObject, "glow");
		SquadUsePotionPopupButton cancel = ChBt<SquadUsePotionPopupButton>(p, "bt_potion_cancel");
		cancel.action = SquadUsePotionPopupButton.Action.Cancel;
		cancel.glow = Child<tk2dSprite>(cancel.gameObject, "glow");
	}

	// The cover sprite of each grid cell (R.encIcons loads it).
	static void Register_EncounterIcons()
	{
		EncounterIcon icons = ScriptableObject.CreateInstance<EncounterIcon>();
		// Slots cycle through the cover sprites and every odd slot is flipped. In icons5x5, slot 7
		// gets enc_cover2 flipped (7 % 5 = 2, 7 % 2 = 1); in icons4x5, slot 6 gets enc_cover2
		// unflipped.
		for (int i = 0; i < icons.icons5x5.Length; i++) icons.icons5x5[i] = new EncounterIcon.Encounter { icon = "enc_cover" + i % 5, flipped = i % 2 == 1 };
		for (int i = 0; i < icons.icons4x5.Length; i++) icons.icons4x5[i] = new EncounterIcon.Encounter { icon = "enc_cover" + i % 4, flipped = i % 2 == 1 };
		Resources.Register("encounter_icons", icons);
	}
}

/// <summary>Start code: a list row keeps its sample's name ("reward", "potion"), the rows after the first with their place
/// (potion_1, ...), so that a person can tap each.</summary>
public class CloneName : MonoBehaviour
{
	/// <summary>
	/// Unity names an instantiated copy with (Clone) appended; removing it restores the sample's
	/// name, so potion(Clone) becomes potion.
	/// </summary>
	void Awake() { name = name.Replace("(Clone)", ""); }
	void Start()
	{
		// Counts earlier siblings that are active and carry CloneName, stopping at this row, so
		// the third such row becomes potion_2. Hidden siblings are not counted. Because Start runs
		// once, a recycled row keeps the name it got first.
		int place = 0;
		foreach (Transform t in transform.parent) if (t == transform) break; else if (t.gameObject.activeSelf && t.GetComponent<CloneName>() != null) place++;
		if (place > 0) name += "_" + place;
	}
}
