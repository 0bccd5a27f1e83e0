using UnityEngine;

// The Tavern chamber (SceneTavern, the squad screen): the squad slots (as many as the data set's
// squad: RefreshSquad fills them from the squad, and empties those it has no unit for), the roster list (four drag-and-drop units per row), the unit info box and the sort button.
public static partial class SceneBuilder
{
	static partial void BuildChamber_Tavern(GameObject chamber)
	{
		var tavern = chamber.GetComponent<SceneTavern>();
		tavern.bsCalc = ChCalc(chamber);
		// main is off in the scene until Enter shows it: the roster list wakes there, after the first rows
		// are copied from a still active sample (copies that wake at once, before SetUnit); the squad slots sit outside it
		tavern.main = Child(chamber, "main");
		tavern.main.SetActive(false);
		tavern.top_unit_info = Child(chamber, "top_unit_info");
		tavern.lb_filter_view = Lb(tavern.main, "lb_filter_view");
		tavern.lb_placeholder = Lb(tavern.main, "lb_placeholder");
		ChBt<TavernButton>(tavern.main, "bt_sort").action = TavernButton.Action.FilterNext;
		ChBt<TavernButton>(tavern.main, "bt_unit_info").action = TavernButton.Action.UnitInfo;

		// Two squad slots at x = -2 and 0, y = 3. They are children of the chamber, not of main,
		// so they are created active.
		tavern.squadUI = new TavernUnitUI[2];
		for (int i = 0; i < 2; i++)
			(tavern.squadUI[i] = TavernSlot(chamber, "squad" + (i + 1), new Vector3(2 * i - 2, 3, 0))).squadMember = true;

		GameObject row;
		tavern.scrollUnits = ChScroll(tavern.main, "scrollUnits", 3, out row);
		// Four roster slots per row, at x = -3, -1, 1 and 3.
		for (int i = 0; i < 4; i++)
			TavernSlot(row, "roster" + (i + 1), new Vector3(2 * i - 3, 0, 0));

		var info = tavern.unitInfoBox = Child<TavernUnitInfo>(tavern.main, "unitInfoBox");
		GameObject box = info.gameObject;
		info.lb_name = Lb(box, "lb_name");
		info.lb_level = Lb(box, "lb_level");
		info.lb_hp = Lb(box, "lb_hp");
		info.lb_race = Lb(box, "lb_race");
		info.lb_class = Lb(box, "lb_class");
		info.lb_str = Lb(box, "lb_str");
		info.lb_vit = Lb(box, "lb_vit");
		info.lb_dex = Lb(box, "lb_dex");
		info.lb_int = Lb(box, "lb_int");
		info.dead_icon = Child(box, "dead_icon");
		info.icon = IconRenderer(box, "icon");
		info.tier = IconRenderer(box, "tier");
		info.xpBar = Child<HPBarHandler>(box, "xpBar");
		// The bar's mask is an Image child of the xpBar object.
		info.xpBar.mask = Child<UnityEngine.UI.Image>(info.xpBar.gameObject, "mask");
	}

	/// <summary>A unit slot: tap shows its info, drag onto a slot of the other side swaps the units.</summary>
	static TavernUnitUI TavernSlot(GameObject parent, string name, Vector3 at)
	{
		var slot = ChBt<TavernUnitUI>(parent, name, typeof(tk2dSlicedSprite), typeof(TavernUnitUIDnD));
		slot.transform.localPosition = at;
		// Gives each slot a 1.5 by 1.5 hit box.
		slot.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		slot.icon = IconRenderer(slot.gameObject, "icon");
		slot.target = Child(slot.gameObject, "target");
		slot.dead_icon = Child(slot.gameObject, "dead_icon");
		var dnd = slot.GetComponent<TavernUnitUIDnD>();
		dnd.dragItem = IconRenderer(slot.gameObject, "drag").transform;
		return slot;
	}
}
