using System;
using TMPro;
using UnityEngine;

// Small makers for the chambers' parts: buttons, labels, popups and scroll views as
// the chambers' scripts dereference them.
public static partial class SceneBuilder
{
	/// <summary>A button of type T (tk2dUIItem, a collider so that Active holds).</summary>
	static T ChBt<T>(GameObject parent, string name, params Type[] more) where T : ALTEVEL.Button
	{
		GameObject go = Child(parent, name, typeof(BoxCollider2D), typeof(tk2dUIItem));
		// Extra components are added before T, so they already exist when T is added.
		foreach (Type t in more) go.AddComponent(t);
		return go.AddComponent<T>();
	}

	static UniversalSprite ChUniversal(GameObject parent, string name)
	{
		GameObject go = IconRenderer(parent, name).gameObject;
		go.AddComponent<tk2dSprite>();
		return go.AddComponent<UniversalSprite>();
	}

	/// <summary>A popup registered by id; a tap on its "void" hides it.</summary>
	static AEPopup ChPopup(GameObject parent, string id, params Type[] more)
	{
		// A null parent makes the popup a root object.
		GameObject go = parent == null ? Root(id, more) : Child(parent, id, more);
		AEPopup pop = go.AddComponent<AEPopup>();
		pop.id = id;
		// The tap target is a child named after the id with "_void" appended.
		pop.voidItem = Child<tk2dUIItem>(go, id + "_void");
		return pop;
	}

	/// <summary>The stats calculator with one unit slot per squad position (calcStats fills them from the party).</summary>
	static BattleStatsCalculator ChCalc(GameObject parent)
	{
		var calc = Child<BattleStatsCalculator>(parent, "bsCalc");
		// units[i] is made for slots[i], so this order fixes which element of units holds each
		// squad position.
		var slots = new[] { Saga.Common.Slots.Front, Saga.Common.Slots.FrontLeft, Saga.Common.Slots.FrontRight, Saga.Common.Slots.BackLeft, Saga.Common.Slots.BackRight };
		calc.units = new BattleSlotBase[slots.Length];
		for (int i = 0; i < slots.Length; i++)
			((BattleSlotUnit)(calc.units[i] = Child<BattleSlotUnit>(calc.gameObject, "unit_" + slots[i]))).Slot = slots[i];
		return calc;
	}

	/// <summary>A scroll view showing `visible` rows of the row sample (made as its child).</summary>
	static AEScrollViewHandler ChScroll(GameObject parent, string name, float visible, out GameObject row)
	{
		AEScrollViewHandler scroll = Scroll(parent, name, null, visible, 1);
		scroll.rowSample = row = Child(scroll.gameObject, name + "_row");
		return scroll;
	}

	/// <summary>The sprite managers that the code loads by name, with blank art (no sprites).</summary>
	static void Register_ChamberSpriteManagers()
	{
		// These names must match the ones looked up through findManagerByNameOrAdd, such as
		// "characters" and "inventory" in UIPanelVictory.
		foreach (string name in new[] { "blueprints", "characters", "consumables", "effects", "eq_slots", "equippment", "essences", "inventory", "npcs", "persistent_actions_icons", "skills", "thumbnails", "tiers" })
			Prefab(name).AddComponent<SpriteManager>().clear();
	}
}
