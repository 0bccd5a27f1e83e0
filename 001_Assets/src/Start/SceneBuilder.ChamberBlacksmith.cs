/*
 * Sets SceneBlacksmith's fields from the Blacksmith chamber's children, reached by name. The order
 * is the header labels and buttons, then the craft list's row sample, then the two schematic grids
 * with the info panel, then each popup. SmithButton binds a named button to a BlacksmithButton
 * action together with its glow. SchematicsGrid builds a row of five items that serves as a grid's
 * rowSample. Register_Blacksmith sets up the craft animation prefab's Spine component.
 */
using System;
using TMPro;
using UnityEngine;

// The Blacksmith chamber: the craft view (learned schematics with their essences), the schematics view
// (learned and unlearned grids, the selected schematic's info), the level and slot labels and buttons,
// and its popups; the craft animation prefab it loads.
public static partial class SceneBuilder
{
	static partial void BuildChamber_Blacksmith(GameObject chamber)
	{
		// The chamber must already carry SceneBlacksmith, and every field below is set on it.
		var bs = chamber.GetComponent<SceneBlacksmith>();
		bs.lb_title = Child<TextMeshPro>(chamber, "lb_title");
		bs.lb_bs_lvl_slots_count = Child<TextMeshPro>(chamber, "lb_bs_lvl_slots_count");
		bs.c_bs_lvl_and_slots_bar = new Color(1, 0.58f, 0);
		bs.top_icon = Tk(chamber, "top_icon");
		bs.bt_lvl_up = SmithButton(chamber, "bt_lvl_up", BlacksmithButton.Action.LevelUpBlackSmith);
		bs.bt_add_slots = SmithButton(chamber, "bt_add_slots", BlacksmithButton.Action.AddSlots);

		// craft view: one row per learned schematic, row 0 leads to the schematics view
		bs.craft = Child(chamber, "craft");
		bs.scrollViewLearnedSchematics = Scroll(bs.craft, "scroll_craft", false, 4);
		// The row sample holds two faces: add_schematics, with a button to the unlearned grid, and
		// normal, which shows a learned schematic.
		GameObject row = bs.scrollViewLearnedSchematics.rowSample = Child(bs.scrollViewLearnedSchematics.gameObject, "craft_row");
		var ui = row.AddComponent<BlacksmithCollectionUI>();
		ui.addSchematicsUI = Child(row, "add_schematics");
		SmithButton(ui.addSchematicsUI, "bt_go_schematics", BlacksmithButton.Action.GoUnlearnedSchematics);
		GameObject normal = ui.normalUI = Child(row, "normal");
		ui.icon = IconRenderer(normal, "icon");
		ui.rarity = Tk(normal, "rarity");
		ui.glow = Tk(normal, "glow");
		ui.lb_title = Child<TextMeshPro>(normal, "lb_title");
		ui.lb_price = Child<TextMeshPro>(normal, "lb_price");
		ui.c_essence_good = Color.white;
		ui.c_essence_bad = Color.red;
		// essence(n) goes through child essenceN and returns its icon; count(n) finds that same
		// child with transform.Find, so all essence calls run before the count calls. For n = 3,
		// both work under essence3.
		Func<int, SpriteRenderer> essence = n => IconRenderer(Child(normal, "essence" + n), "icon");
		Func<int, TextMeshPro> count = n => Child<TextMeshPro>(normal.transform.Find("essence" + n).gameObject, "lb_count");
		ui.i1_icon = essence(1); ui.i2_icon = essence(2); ui.i3_icon = essence(3); ui.i4_icon = essence(4); ui.i5_icon = essence(5);
		ui.i1_count = count(1); ui.i2_count = count(2); ui.i3_count = count(3); ui.i4_count = count(4); ui.i5_count = count(5);
		// The craft button points back at its row's BlacksmithCollectionUI.
		ui.bt_craft = ChBt<BlacksmithCollectionUIButton>(normal, "bt_craft");
		ui.bt_craft.itemUI = ui;
		ui.bt_craft.glow = Tk(ui.bt_craft.gameObject, "glow");

		// schematics view: learned (slots) and unlearned grids, the selected one's info
		bs.schematics = Child(chamber, "schematics");
		// L and UL give the grids scroll_L and scroll_UL and their items schem_L_0 and schem_UL_0
		// onward; only the learned flag differs.
		bs.scrollViewLSchem = SchematicsGrid(bs.schematics, "L", true);
		bs.scrollViewULSchem = SchematicsGrid(bs.schematics, "UL", false);
		var info = Child<BlacksmithSchematicsInfo>(bs.schematics, "schematic_info");
		// The info panel's title, description, price and icons sit under foreground; the
		// no-selection label sits beside it.
		info.foreground = Child(info.gameObject, "foreground");
		info.lb_no_item_selected = Child(info.gameObject, "lb_no_item_selected");
		info.lb_title = Child<TextMeshPro>(info.foreground, "lb_title");
		info.lb_desc = Child<TextMeshPro>(info.foreground, "lb_desc");
		info.gold_price = Child(info.foreground, "price");
		info.lb_price_gold = Child<TextMeshPro>(info.gold_price, "lb_price");
		info.icon = IconRenderer(info.foreground, "icon");
		info.rarity = Tk(info.foreground, "rarity");
		info.icons_mats = new SpriteRenderer[5];
		// Material icons come from mat0 to mat4, each from that child's icon.
		for (int i = 0; i < 5; i++) info.icons_mats[i] = IconRenderer(Child(info.foreground, "mat" + i), "icon");
		info.bt_delete = SmithButton(info.foreground, "bt_scrap", BlacksmithButton.Action.RemoveSchematic);
		info.bt_learn = SmithButton(info.foreground, "bt_learn", BlacksmithButton.Action.LearnSchematic);
		SmithButton(bs.schematics, "bt_go_craft", BlacksmithButton.Action.GoCraftSchematics);

		// the popups
		var craft = Popup<BlacksmithPopupCraft>(chamber, "craft");
		craft.lb_title = Child<TextMeshPro>(craft.gameObject, "lb_title");
		craft.lb_price = Child<TextMeshPro>(craft.gameObject, "lb_price");
		craft.rarity = Tk(craft.gameObject, "rarity");
		craft.item_icon = IconRenderer(craft.gameObject, "item_icon");
		craft.comp_icon = new SpriteRenderer[5];
		craft.lb_comp_count = new TextMeshPro[5];
		// There are five component slots, comp0 to comp4, whose icon and count label share the
		// same index.
		for (int i = 0; i < 5; i++)
		{
			GameObject comp = Child(craft.gameObject, "comp" + i);
			craft.comp_icon[i] = IconRenderer(comp, "icon");
			craft.lb_comp_count[i] = Child<TextMeshPro>(comp, "lb_count");
		}
		SmithButton(craft.gameObject, "bt_craft_ok", BlacksmithButton.Action.Craft);
		SmithButton(craft.gameObject, "bt_craft_cancel", BlacksmithButton.Action.CancelCraft);

		GameObject up = Popup(chamber, "up-blacksmith");
		// The handler is bound by name through Delegate.CreateDelegate, which throws if
		// SceneBlacksmith has no matching instance method, so renaming that method breaks building
		// this chamber.
		up.GetComponent<AEPopup>().OnWillShow += (ALTEVEL.voidEmpty)Delegate.CreateDelegate(typeof(ALTEVEL.voidEmpty), bs, "pop_blacksmith_updt_on_will_show");
		bs.lb_pop_bs_up_price = Child<TextMeshPro>(up, "lb_price");
		SmithButton(up, "bt_up_ok", BlacksmithButton.Action.UpgradeBlacksmith);
		SmithButton(up, "bt_up_cancel", BlacksmithButton.Action.CancelUpgradeBlacksmith);

		GameObject low = Popup(chamber, "bs_low_level");
		bs.lb_player_lvl_to_bs_lvl_up = Child<TextMeshPro>(low, "lb_desc");
		SmithButton(low, "bt_low_ok", BlacksmithButton.Action.DismissBSLowLevel);
		SmithButton(Popup(chamber, "bs_max_level"), "bt_max_ok", BlacksmithButton.Action.DismissBSMaxLevel);

		var add = Popup<BlacksmithPopupAddSchematic>(chamber, "add_schematic");
		add.lb_title = Child<TextMeshPro>(add.gameObject, "lb_title");
		add.lb_price = Child<TextMeshPro>(add.gameObject, "lb_price");
		add.icon = IconRenderer(add.gameObject, "icon");
		add.rarity = Tk(add.gameObject, "rarity");
		SmithButton(add.gameObject, "bt_learn_ok", BlacksmithButton.Action.DoLearn);
		SmithButton(add.gameObject, "bt_learn_cancel", BlacksmithButton.Action.CancelLearn);

		var remove = Popup<BlacksmithPopupRemoveSchematic>(chamber, "remove_schematic");
		remove.lb_title = Child<TextMeshPro>(remove.gameObject, "lb_title");
		remove.icon = IconRenderer(remove.gameObject, "icon");
		remove.rarity = Tk(remove.gameObject, "rarity");
		SmithButton(remove.gameObject, "bt_scrap_ok", BlacksmithButton.Action.DoRemoveSchematic);
		SmithButton(remove.gameObject, "bt_scrap_cancel", BlacksmithButton.Action.CancelRemoveSchematic);

		GameObject slots = Popup(chamber, "add_schematic_slots");
		bs.lb_add_schem_slot_cost = Child<TextMeshPro>(slots, "lb_cost");
		SmithButton(slots, "bt_slots_ok", BlacksmithButton.Action.DoAddSlots);
		SmithButton(slots, "bt_slots_cancel", BlacksmithButton.Action.CancelAddSlots);

		var none = Popup<BlacksmithPopupNoEssences>(chamber, "no_essences");
		none.icons = new GameObject[5];
		// icons stores the essence0 to essence4 objects themselves, and IconRenderer wires the
		// icon child of each one.
		for (int i = 0; i < 5; i++) IconRenderer(none.icons[i] = Child(none.gameObject, "essence" + i), "icon");
		ChBt<BlacksmithPopupNoEssencesButton>(none.gameObject, "bt_no_essences_ok").action = BlacksmithPopupNoEssencesButton.Action.Dismiss;
		ChBt<BlacksmithPopupNoEssencesButton>(none.gameObject, "bt_go_shop").action = BlacksmithPopupNoEssencesButton.Action.GoShop;
	}

	static void Register_Blacksmith()
	{
		// The prefab gets a SkeletonAnimation whose Durations entry for animation6 is 1, and
		// BlacksmithCraftAnimation points at that same component.
		var anim = Prefab("blacksmith_craft_anim");
		var spine = anim.AddComponent<SkeletonAnimation>();
		spine.Durations["animation6"] = 1f;
		anim.AddComponent<BlacksmithCraftAnimation>().spine_anim = spine;
	}

	/// <summary>
	/// Besides the action, it stores each button's glow child, which AdvButton does not.
	/// </summary>
	static BlacksmithButton SmithButton(GameObject parent, string name, BlacksmithButton.Action action)
	{
		var b = ChBt<BlacksmithButton>(parent, name);
		b.action = action;
		b.glow = Tk(b.gameObject, "glow");
		return b;
	}

	/// <summary>A grid of schematics, five a row: schem_L_0.. (learned) or schem_UL_0.. (unlearned) in its first row.</summary>
	static AEScrollViewHandler SchematicsGrid(GameObject parent, string kind, bool learned)
	{
		AEScrollViewHandler scroll = Scroll(parent, "scroll_" + kind, false, 4);
		GameObject row = scroll.rowSample = Child(scroll.gameObject, "row");
		for (int i = 0; i < 5; i++)
		{
			// Names include the kind, so schem_L_2 and schem_UL_2 stay distinct between the two
			// grids.
			var item = ChBt<BlacksmithSchematicsUIItem>(row, "schem_" + kind + "_" + i);
			// The five items sit side by side, 1.5 units apart, so item 3 is at x = 4.5.
			item.transform.localPosition = new Vector3(i * 1.5f, 0, 0);
			// Items in the learned grid are flagged as learned, and those in the unlearned grid
			// are not.
			item.learnedSchematic = learned;
			item.bg_dark = Child(item.gameObject, "bg_dark");
			item.locked = Child(item.gameObject, "locked");
			item.selected = Child(item.gameObject, "selected");
			item.rarity = Tk(item.gameObject, "rarity");
			item.icon = IconRenderer(item.gameObject, "icon");
			item.lb_count = Child<TextMeshPro>(item.gameObject, "lb_count");
			item.glow = Tk(item.gameObject, "glow");
		}
		return scroll;
	}
}
