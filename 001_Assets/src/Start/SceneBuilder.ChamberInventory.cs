/*
 * Wires the Inventory chamber's scene objects into the fields of its SceneInventory and of the
 * list, box and popup controllers beneath it, building each part through small helpers that return
 * the new object or component. The squad list and the item grid each get one sample row, assigned
 * to rowSample. Equipment slots and grid cells both carry an InventoryItemDragnDrop with its own
 * drag icon. Two pieces of work wait for Host.BeforeFrame callbacks: FitInventoryLayout reshapes
 * the squad layout once, and StartsWithScene keeps the item grid and the collection panel away
 * from the chamber until the second callback. The sell, break and receive_item popups are built on
 * Root(...) objects, while use_item is built under the chamber itself.
 */
using System;
using Saga.Common;
using TMPro;
using UnityEngine;

// The Inventory chamber: the squad with its equipment slots, the item grid, the item and unit info
// boxes, the collection panel, the sell/break/use popups, and the receive_item popup (a root of its own,
// shown over any chamber).
public static partial class SceneBuilder
{
	static partial void BuildChamber_Inventory(GameObject chamber)
	{
		// GetComponent returns null when the chamber has no SceneInventory, and the next line
		// would then throw, so the chamber must already carry one.
		var inv = chamber.GetComponent<SceneInventory>();
		inv.squad = Child(chamber, "squad");
		inv.squad_bg = Child(chamber, "squad_bg");
		inv.item_info = Child(chamber, "item_info");
		// One calculator unit per listed slot, named from the enum: Slots.Front and Slots.BackLeft
		// give unit_Front and unit_BackLeft, in that order.
		inv.battleStatCalc = UnitsCalc(chamber, Slots.Front, Slots.BackLeft);

		// the squad: one InventoryUnitUI per unit in a horizontal list whose layout is fitted to the screen
		GameObject layout = Child(inv.squad, "squad_layout", typeof(tk2dUILayout));
		// units sits directly under squad_layout, and FitInventoryLayout relies on that: it
		// reaches the tk2dUILayout through units.transform.parent.
		var units = Child<InventoryUnitAssambler>(layout, "units");
		// horizontal: true and visible: 1 go to the five-argument Scroll, which this overload
		// calls with null and 1.5f filled in.
		units.scrollSquad = Scroll(units.gameObject, "scroll_squad", true, 1);
		// The assignment chain makes unitRow and rowSample the same object, so everything added to
		// unitRow below becomes part of the sample row.
		GameObject unitRow = units.scrollSquad.rowSample = Child(units.scrollSquad.gameObject, "unit");
		unitRow.transform.localPosition = new Vector3(-6, 0, 0);
		var unitUI = unitRow.AddComponent<InventoryUnitUI>();
		unitUI.icon = IconRenderer(unitRow, "icon");
		unitUI.bt_prev = InvButton(unitRow, "UnitPrevious", InventoryButton.Action.UnitPrevious).gameObject;
		unitUI.bt_next = InvButton(unitRow, "UnitNext", InventoryButton.Action.UnitNext).gameObject;
		// slot(n, x, y) names the child slot_n and places it at (x, y, 0). Odd numbers form the
		// left column at x = -2 and even numbers the right column at x = 2, with y stepping 2, 0,
		// -2 from top to bottom, so slot(4, 2, 0) becomes slotRight1 at (2, 0, 0).
		Func<int, float, float, InventoryUnitSlot> slot = (n, x, y) => EquipSlot(unitRow, "slot_" + n, new Vector3(x, y, 0));
		unitUI.slotLeft0 = slot(1, -2, 2); unitUI.slotLeft1 = slot(3, -2, 0); unitUI.slotLeft2 = slot(5, -2, -2);
		unitUI.slotRight0 = slot(2, 2, 2); unitUI.slotRight1 = slot(4, 2, 0); unitUI.slotRight2 = slot(6, 2, -2);
		// FitInventoryLayout unsubscribes itself on its first call, so each build adds exactly one
		// reshape.
		Host.BeforeFrame += FitInventoryLayout;

		// the item grid: rows of five
		var items = Child<InventoryItemAssambler>(chamber, "items");
		// A vertical list (horizontal: false) with a visible count of 6.
		items.scrollView = Scroll(items.gameObject, "scroll_items", false, 6);
		items.fade = Tk(items.gameObject, "fade");
		items.lb_items_count = Child<TextMeshPro>(items.gameObject, "lb_items_count");
		items.lb_no_items = Child(items.gameObject, "lb_no_items");
		GameObject itemRow = items.scrollView.rowSample = Child(items.scrollView.gameObject, "row");
		itemRow.transform.localPosition = new Vector3(3, 3, 0);
		// Five cells at x = 0, 1.5, 3, 4.5 and 6, inside a row that itself sits at (3, 3, 0).
		for (int i = 0; i < 5; i++)
			InventoryItem(itemRow, "item_" + i, new Vector3(i * 1.5f, 0, 0));

		// the selected item's box, and the unit's stats box in its place
		var box = inv.itemInfoBox = Child<InventoryItemInfoBox>(inv.item_info, "item_info_box");
		box.lb_name = Child<TextMeshPro>(box.gameObject, "lb_name");
		box.lb_lvl = Child<TextMeshPro>(box.gameObject, "lb_lvl");
		// Three description labels, lb_desc0 to lb_desc2, kept in that array order.
		box.lb_desc = new[] { Child<TextMeshPro>(box.gameObject, "lb_desc0"), Child<TextMeshPro>(box.gameObject, "lb_desc1"), Child<TextMeshPro>(box.gameObject, "lb_desc2") };
		box.rarity = Tk(box.gameObject, "rarity");
		box.icon = IconRenderer(box.gameObject, "icon");
		box.foreground = Child(box.gameObject, "foreground");
		box.lb_no_item_selected = Child(box.gameObject, "lb_no_item_selected");
		box.bt_sell = InvButton(box.foreground, "bt_sell", InventoryButton.Action.SellItem).gameObject;
		box.bt_break = InvButton(box.foreground, "bt_break", InventoryButton.Action.UseItem).gameObject;
		// The returned label object is not stored; it only gives bt_break a localized text child.
		Child(box.bt_break, "lb", typeof(TextMeshPro), typeof(AELocalizedTextView));

		// The unit info box shares item_info with the item box. Its stat labels sit under stats
		// and its description under desc.
		var unitBox = inv.unitInfoBox = Child<AEUnitInfoBox>(inv.item_info, "unit_info_box");
		unitBox.stats = Child(unitBox.gameObject, "stats");
		unitBox.desc = Child(unitBox.gameObject, "desc");
		unitBox.lb_name = Child<TextMeshPro>(unitBox.gameObject, "lb_unit_name");
		unitBox.lb_level = Child<TextMeshPro>(unitBox.gameObject, "lb_unit_level");
		unitBox.lb_hp = Child<TextMeshPro>(unitBox.stats, "lb_hp");
		unitBox.lb_str = Child<TextMeshPro>(unitBox.stats, "lb_str");
		unitBox.lb_vit = Child<TextMeshPro>(unitBox.stats, "lb_vit");
		unitBox.lb_dex = Child<TextMeshPro>(unitBox.stats, "lb_dex");
		unitBox.lb_int = Child<TextMeshPro>(unitBox.stats, "lb_int");
		unitBox.lb_desc = Child<TextMeshPro>(unitBox.desc, "lb_unit_desc");

		// the collections panel (category 3)
		var col = inv.item_collection = Child<InventoryCollectionItemInfo>(chamber, "item_collection");
		// A vertical list with a visible count of 4; its rows come from the collection_item sample
		// below.
		col.scrollCollectionItems = Scroll(col.gameObject, "scroll_collection", false, 4);
		GameObject sub = col.scrollCollectionItems.rowSample = Child(col.scrollCollectionItems.gameObject, "collection_item");
		var subUI = sub.AddComponent<InventoryCollectionSubitemUI>();
		subUI.lb_title = Child<TextMeshPro>(sub, "lb_title");
		subUI.lb_desc = Child<TextMeshPro>(sub, "lb_desc");
		subUI.icon = IconRenderer(sub, "icon");
		subUI.rarity = Tk(sub, "rarity");
		// top_desc holds a title, description, icon and rarity set of its own, separate from the
		// per-row set in subUI.
		col.top_desc = Child(col.gameObject, "top_desc");
		col.lb_title = Child<TextMeshPro>(col.top_desc, "lb_title");
		col.lb_desc = Child<TextMeshPro>(col.top_desc, "lb_desc");
		col.icon = IconRenderer(col.top_desc, "icon");
		col.rarity = Tk(col.top_desc, "rarity");

		GameObject menu = Child(chamber, "categories");
		// One button per action, named by the action's ToString; for example, ShowUnitInfoDesc
		// gives a child called ShowUnitInfoDesc.
		foreach (InventoryButton.Action a in new[] { InventoryButton.Action.ShowItemsCategory1, InventoryButton.Action.ShowItemsCategory2, InventoryButton.Action.ShowItemsCategory3,
			InventoryButton.Action.ShowItemsCategory4, InventoryButton.Action.ShowUnitInfo, InventoryButton.Action.ShowUnitInfoDesc })
			InvButton(menu, a.ToString(), a);

		// Both parts are detached only after all their children have been built, so the children
		// move with them. Each part returns under its chamber on the second BeforeFrame callback.
		StartsWithScene(items.gameObject);
		StartsWithScene(col.gameObject);

		// the popups
		var sell = Popup<InventorySellPopUp>(Root("popup_sell_item"), "sell_item");	// shared with the Vault
		sell.icon = IconRenderer(sell.gameObject, "icon");
		sell.rarity = Tk(sell.gameObject, "rarity");
		sell.costIcon = Tk(sell.gameObject, "cost_icon");
		sell.title = Child<TextMeshPro>(sell.gameObject, "lb_title");
		sell.sellCountBlock = Child(sell.gameObject, "sell_count");
		sell.sellPriceBlock = Child(sell.gameObject, "sell_price");
		sell.quantity = Child<TextMeshPro>(sell.sellCountBlock, "lb_quantity");
		sell.goldEarn = Child<TextMeshPro>(sell.sellPriceBlock, "lb_earn");
		// Every value of InventorySellPopUp.Action gets one button, named sell_ plus the value's
		// name in lower case and carrying the MeshRenderer and tk2dSprite it is drawn with.
		foreach (InventorySellPopUp.Action a in Enum.GetValues(typeof(InventorySellPopUp.Action)))
		{
			var b = ChBt<InventorySellPopupButton>(sell.gameObject, "sell_" + a.ToString().ToLower(), typeof(MeshRenderer), typeof(tk2dSprite));
			b.action = a;
		}

		// Like sell, the break popup is built on a Root object rather than under the chamber.
		var brk = Popup<InventoryBreakPopUp>(Root("popup_break_item"), "break_item");
		brk.item_icon = IconRenderer(brk.gameObject, "item_icon");
		brk.item_rarity = Tk(brk.gameObject, "item_rarity");
		brk.reward_icon = IconRenderer(brk.gameObject, "reward_icon");
		brk.reward_rarity = Tk(brk.gameObject, "reward_rarity");
		brk.lb_title = Child<TextMeshPro>(brk.gameObject, "lb_title");
		brk.lb_desc = Child<TextMeshPro>(brk.gameObject, "lb_desc");
		ChBt<InventoryBreakPopUpButton>(brk.gameObject, "break_ok").action = InventoryBreakPopUp.Action.Ok;
		ChBt<InventoryBreakPopUpButton>(brk.gameObject, "break_cancel").action = InventoryBreakPopUp.Action.Cancel;

		var use = Popup<InventoryUsePopUp>(chamber, "use_item");
		use.item_icon = IconRenderer(use.gameObject, "item_icon");
		use.item_rarity = Tk(use.gameObject, "item_rarity");
		use.reward_icon = Tk(use.gameObject, "reward_icon");
		use.lb_title = Child<TextMeshPro>(use.gameObject, "lb_title");
		use.lb_desc = Child<TextMeshPro>(use.gameObject, "lb_desc");
		ChBt<InventoryUsePopUpButton>(use.gameObject, "use_ok").action = InventoryUsePopUp.Action.Ok;
		ChBt<InventoryUsePopUpButton>(use.gameObject, "use_cancel").action = InventoryUsePopUp.Action.Cancel;

		// receive_item: over every chamber (the Blacksmith shows it too)
		var got = Popup<AEItemReceivedPopup>(Root("popup_receive_item"), "receive_item");
		got.icon = IconRenderer(got.gameObject, "icon");
		got.rarity = Tk(got.gameObject, "rarity");
		got.lb_title = Child<TextMeshPro>(got.gameObject, "lb_title");
		got.lb_desc = Child<TextMeshPro>(got.gameObject, "lb_desc");
		var dismiss = ChBt<AEItemReceivedPopupButton>(got.gameObject, "receive_ok");
		// The dismiss button is handed its popup directly; the other popup buttons in this chamber
		// get only an action.
		dismiss.popup = got;
		dismiss.action = AEItemReceivedPopupButton.Action.Dismiss;
	}

	// The camera fits the squad's layout to the screen on the first frame (tk2d reshapes it then).
	static void FitInventoryLayout()
	{
		// The handler is removed first, so it runs on one BeforeFrame only, whether or not the
		// squad is found.
		Host.BeforeFrame -= FitInventoryLayout;
		// FindObjectOfType returns active objects only. If no InventoryUnitAssambler is active on
		// that frame, the reshape is skipped and is not tried again.
		var units = UnityEngine.Object.FindObjectOfType<InventoryUnitAssambler>();
		// units.transform.parent is squad_layout, which BuildChamber_Inventory created with a
		// tk2dUILayout.
		if (units != null) units.transform.parent.GetComponent<tk2dUILayout>().Reshape(Vector3.zero, Vector3.zero, true);
	}

	// A part whose Start sets it up starts with the scene, as Unity's first frame gives it, even though its
	// chamber hides itself in that frame: it stands alone for the first frame, then goes back under its chamber.
	static void StartsWithScene(GameObject part)
	{
		Transform parent = part.transform.parent;
		// The part is deactivated and taken to the top of the hierarchy. SetParent(null, false)
		// keeps its local position, rotation and scale values unchanged.
		part.SetActive(false);
		part.transform.SetParent(null, false);
		roots.Add(part);
		// frames counts BeforeFrame callbacks. back is declared before it is assigned so that the
		// lambda can unsubscribe itself by reference.
		int frames = 0;
		Action back = null;
		back = () =>
		{
			// The first call only raises frames to 1 and returns. The second raises it to 2,
			// unsubscribes, and puts the part back under its original parent, again keeping its
			// local values.
			if (++frames < 2) return;
			Host.BeforeFrame -= back;
			part.transform.SetParent(parent, false);
		};
		Host.BeforeFrame += back;
	}

	/// <summary>The stats calculator of a chamber ("units_calc") with one unit slot per squad position, and the
	/// BattleHandler its effects report to.</summary>
	static BattleStatsCalculator UnitsCalc(GameObject parent, params Slots[] slots)
	{
		// units_calc gets both a BattleHandler and a BattleStatsCalculator; the calculator is the
		// one returned.
		var calc = Child(parent, "units_calc", typeof(BattleHandler), typeof(BattleStatsCalculator)).GetComponent<BattleStatsCalculator>();
		calc.units = Array.ConvertAll(slots, s =>
		{
			var unit = Child<BattleSlotUnit>(calc.gameObject, "unit_" + s);
			unit.Slot = s;
			unit.Relation = Relation.Friendly;
			unit.Fraction = Fractions.Player;
			// The cast makes the lambda return BattleSlotBase, so ConvertAll yields a
			// BattleSlotBase array in the order of slots. Every unit is marked Relation.Friendly
			// and Fractions.Player, with Slot set to its position.
			return (BattleSlotBase)unit;
		});
		return calc;
	}

	/// <summary>A recycling list with its scrollable area; rowSample is set by the caller.</summary>
	static AEScrollViewHandler Scroll(GameObject parent, string name, bool horizontal, float visible)
	{
		// Forwards to the five-argument Scroll with null and 1.5f, then sets the direction, which
		// that overload does not take.
		AEScrollViewHandler scroll = Scroll(parent, name, null, visible, 1.5f);
		scroll.horizontal = horizontal;
		return scroll;
	}

	/// <summary>A popup of the given id whose controller T sits on the same object.</summary>
	static T Popup<T>(GameObject parent, string id) where T : Component
	{
		return Popup(parent, id).AddComponent<T>();
	}

	/// <summary>
	/// Creates the button through ChBt, sets its action and returns it, so callers can take
	/// .gameObject or drop the result.
	/// </summary>
	static InventoryButton InvButton(GameObject parent, string name, InventoryButton.Action action)
	{
		var b = ChBt<InventoryButton>(parent, name);
		b.action = action;
		return b;
	}

	/// <summary>An icon: a sprite renderer with its own material (the split-alpha shader's texture is set on it).</summary>
	static SpriteRenderer IconRenderer(GameObject parent, string name)
	{
		var r = Child<SpriteRenderer>(parent, name);
		// Each call creates a new Material, so changing one icon's material leaves every other
		// icon's material unchanged.
		r.material = new Material();
		return r;
	}

	/// <summary>A tk2d sprite with the MeshRenderer tk2d draws it with.</summary>
	static tk2dSprite Tk(GameObject parent, string name)
	{
		return Child(parent, name, typeof(MeshRenderer), typeof(tk2dSprite)).GetComponent<tk2dSprite>();
	}

	/// <summary>
	/// Gives the sprite's current definition a fresh material and adds a MaterialSwitcher in
	/// GrayScale mode with its own SwitchMaterial. EquipSlot runs it on each slot's icon_slot.
	/// </summary>
	static tk2dSprite SwitchableSprite(GameObject go)
	{
		var s = go.GetComponent<tk2dSprite>();
		s.GetCurrentSpriteDef().material = new Material();
		var sw = go.AddComponent<MaterialSwitcher>();
		sw.mode = MaterialSwitcher.Mode.GrayScale;
		sw.SwitchMaterial = new Material();
		return s;
	}

	static InventoryUnitSlot EquipSlot(GameObject unit, string name, Vector3 pos)
	{
		GameObject go = Child(unit, name, typeof(tk2dUIItem), typeof(BoxCollider2D), typeof(MeshRenderer), typeof(tk2dSlicedSprite));
		go.transform.localPosition = pos;
		// This is the same material and grayscale-switcher setup as SwitchableSprite, written out
		// here because the slot draws with a tk2dSlicedSprite, not the tk2dSprite that
		// SwitchableSprite reads.
		go.GetComponent<tk2dSlicedSprite>().GetCurrentSpriteDef().material = new Material();
		var sw = go.AddComponent<MaterialSwitcher>();
		sw.mode = MaterialSwitcher.Mode.GrayScale;
		sw.SwitchMaterial = new Material();
		var slot = go.AddComponent<InventoryUnitSlot>();
		slot.allowDoubleClick = true;
		slot.icon_slot = SwitchableSprite(Tk(go, "icon_slot").gameObject);
		slot.icon = IconRenderer(go, "icon");
		slot.icon_rarity = Tk(go, "icon_rarity");
		slot.fg_selected = Child(go, "fg_selected");
		// The drag handler gets its own drag icon. isInventoryItem stays at its default here,
		// whereas grid cells built by InventoryItem set it to true.
		var dnd = go.AddComponent<InventoryItemDragnDrop>();
		dnd.dragItem = IconRenderer(go, "drag").transform;
		return slot;
	}

	static InventoryItemUI InventoryItem(GameObject row, string name, Vector3 pos)
	{
		GameObject go = Child(row, name, typeof(tk2dUIItem), typeof(BoxCollider2D));
		go.transform.localPosition = pos;
		var dnd = go.AddComponent<InventoryItemDragnDrop>();
		// Marks the drag as coming from the item grid. Unlike the equipment slots, grid cells get
		// no material switcher.
		dnd.isInventoryItem = true;
		dnd.dragItem = IconRenderer(go, "drag").transform;
		var ui = go.AddComponent<InventoryItemUI>();
		ui.icon = IconRenderer(go, "icon");
		ui.bg = Child<tk2dSlicedSprite>(go, "bg");
		ui.quantity = Child<TextMeshPro>(go, "lb_quantity");
		ui.rarity = Tk(go, "rarity");
		ui.icon_selected = Child(go, "icon_selected", typeof(SpriteRenderer));
		ui.icon_equiped = Child(go, "icon_equiped");
		ui.icon_none_equiped = Child(go, "icon_none_equiped");
		ui.bg_dark = Tk(go, "bg_dark");
		ui.glow = Tk(go, "glow");
		ui.icon_new_item = Child(go, "icon_new_item");
		// The new-item marker carries a SelectedItemEffect whose cover icon and its small and big
		// sprites are children of the marker itself.
		var fx = ui.icon_new_item.AddComponent<SelectedItemEffect>();
		fx.cover = IconRenderer(ui.icon_new_item, "cover");
		fx.sSmall = Tk(ui.icon_new_item, "small");
		fx.sBig = Tk(ui.icon_new_item, "big");
		return ui;
	}
}
