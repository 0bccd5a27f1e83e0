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
		mercs.lb_timer = ChLabel(mercs.mainUI, "lb_timer");
		mercs.lb_remark = ChLabel(Child(mercs.mainUI, "remark"), "lb_remark");
		for (int i = 0; i < 8; i++)
		{
			var tab = ChBt<MercenariesButton>(mercs.mainUI, "tier" + (i + 1), typeof(tk2dSlicedSprite));
			tab.action = MercenariesButton.Action.ShowTier1 + i;
			ChRenderer(tab.gameObject, "icon");
		}

		GameObject row;
		mercs.scrollView = ChScroll(mercs.mainUI, "scrollView", 3, out row);
		var item = row.AddComponent<MercenariesUIItem>();
		item.icon = ChRenderer(row, "icon");
		item.tier = ChRenderer(row, "tier");
		item.unitName = ChLabel(row, "unitName");
		item.unitDesc = ChLabel(row, "unitDesc");
		item.unitPrice = ChLabel(row, "unitPrice");
		item.unitPriceMax = ChLabel(row, "unitPriceMax");
		item.bt_hire1 = ChLabel(ChBt<MercenariesUIItemButton>(row, "bt_hire").gameObject, "lb_hire");
		var bt = ChBt<MercenariesUIItemButton>(row, "bt_hire_max");
		bt.action = MercenariesUIItemButton.Action.HireMaxLvl;
		item.bt_hire2 = ChLabel(bt.gameObject, "lb_hire_max");
		ChBt<MercenariesUIItemButton>(row, "bt_merc_info").action = MercenariesUIItemButton.Action.UnitInfo;

		AEPopup pop = ChPopup(chamber, "buy_unit");
		mercs.lb_pop_merc_price = ChLabel(pop.gameObject, "lb_pop_merc_price");
		ChBt<MercenariesButton>(pop.gameObject, "bt_hire_yes").action = MercenariesButton.Action.DoHire;
		ChBt<MercenariesButton>(pop.gameObject, "bt_hire_no").action = MercenariesButton.Action.CancelHire;

		pop = ChPopup(chamber, "received_unit");
		mercs.receiveUnitIcon = ChRenderer(pop.gameObject, "receiveUnitIcon");
	}

	static void Register_ChamberShopUnits()
	{
		var go = Prefab("receive_unit_anim");
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<tk2dUIItem>();
		var anim = go.AddComponent<ReceiveUnitAnimationControler>();
		anim.spine_anim = Child<SkeletonAnimation>(go, "spine_anim");
		anim.lb_name = ChLabel(go, "lb_name");
	}
}
