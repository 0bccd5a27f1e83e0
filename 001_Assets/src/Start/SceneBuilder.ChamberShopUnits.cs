/*
 * Builds the Mercenaries chamber: a stats calculator, eight tier tabs, a hire list built from one
 * sample row, and the buy_unit and received_unit popups. It also registers the receive_unit_anim
 * prefab, which holds a Spine animation and a name label behind a collider.
 */
using UnityEngine;

// The Mercenaries chamber (SceneMercenaries, "ShopUnits"): the eight tier tabs, the units for hire,
// the daily timer, the buy_unit and received_unit popups; the receive_unit_anim prefab (blank art).
public static partial class SceneBuilder
{
	static partial void BuildChamber_ShopUnits(GameObject chamber)
	{
		var mercs = chamber.GetComponent<SceneMercenaries>();
		mercs.bsCalc = ChCalc(chamber);
		mercs.mainUI = Child(chamber, "mainUI");
		mercs.unitInfoUI = Child(chamber, "unitInfoUI");
		mercs.placeholder = Child(mercs.mainUI, "placeholder");
		mercs.lb_timer = Lb(mercs.mainUI, "lb_timer");
		mercs.lb_remark = Lb(Child(mercs.mainUI, "remark"), "lb_remark");
		for (int i = 0; i < 8; i++)
		{
			var tab = ChBt<MercenariesButton>(mercs.mainUI, "tier" + (i + 1), typeof(tk2dSlicedSprite));
			// ShowTier1 + i requires the eight tier actions to follow ShowTier1 consecutively in
			// the enum; i = 2 gives the tab tier3 the action ShowTier1 + 2.
			tab.action = MercenariesButton.Action.ShowTier1 + i;
			// The tab icon is not stored anywhere; it exists only as a child of the tab.
			IconRenderer(tab.gameObject, "icon");
		}

		GameObject row;
		mercs.scrollView = ChScroll(mercs.mainUI, "scrollView", 3, out row);
		var item = row.AddComponent<MercenariesUIItem>();
		item.icon = IconRenderer(row, "icon");
		item.tier = IconRenderer(row, "tier");
		item.unitName = Lb(row, "unitName");
		item.unitDesc = Lb(row, "unitDesc");
		item.unitPrice = Lb(row, "unitPrice");
		item.unitPriceMax = Lb(row, "unitPriceMax");
		// bt_hire1 holds the button's label, not the button, and bt_hire itself keeps its default
		// action.
		item.bt_hire1 = Lb(ChBt<MercenariesUIItemButton>(row, "bt_hire").gameObject, "lb_hire");
		var bt = ChBt<MercenariesUIItemButton>(row, "bt_hire_max");
		bt.action = MercenariesUIItemButton.Action.HireMaxLvl;
		item.bt_hire2 = Lb(bt.gameObject, "lb_hire_max");
		ChBt<MercenariesUIItemButton>(row, "bt_merc_info").action = MercenariesUIItemButton.Action.UnitInfo;

		// pop is reused for received_unit below, so only the fields set from it before that point
		// keep the buy_unit popup's children.
		AEPopup pop = ChPopup(chamber, "buy_unit");
		mercs.lb_pop_merc_price = Lb(pop.gameObject, "lb_pop_merc_price");
		ChBt<MercenariesButton>(pop.gameObject, "bt_hire_yes").action = MercenariesButton.Action.DoHire;
		ChBt<MercenariesButton>(pop.gameObject, "bt_hire_no").action = MercenariesButton.Action.CancelHire;

		pop = ChPopup(chamber, "received_unit");
		mercs.receiveUnitIcon = IconRenderer(pop.gameObject, "receiveUnitIcon");
	}

	static void Register_ChamberShopUnits()
	{
		var go = Prefab("receive_unit_anim");
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<tk2dUIItem>();
		var anim = go.AddComponent<ReceiveUnitAnimationControler>();
		anim.spine_anim = Child<SkeletonAnimation>(go, "spine_anim");
		anim.lb_name = Lb(go, "lb_name");
	}
}
