using UnityEngine;

// The Temple chamber (SceneTemple): four temple items, the animation camera, the applied-effect popup;
// the temple_animation prefab (Spine animations, blank art).
public static partial class SceneBuilder
{
	static readonly string[] templeItemNames = { "bt_resurrect", "bt_remove_debuffs", "bt_buff_weak", "bt_buff_strong" };

	static partial void BuildChamber_Temple(GameObject chamber)
	{
		var temple = chamber.GetComponent<SceneTemple>();
		temple.bsCalc = Child<BattleStatsCalculator>(chamber, "bsCalc");
		temple.camTempleAnim = Child<Camera>(chamber, "camTempleAnim");
		temple.items = new TempleItemUI[4];
		for (int i = 0; i < 4; i++)
		{
			var item = temple.items[i] = Child<TempleItemUI>(chamber, "item" + i);
			item.type = (TempleItemUI.Type)i;
			item.icon = ChSprite(item.gameObject, "icon");
			item.lb_title = ChLabel(item.gameObject, "lb_title");
			item.lb_desc = ChLabel(item.gameObject, "lb_desc");
			item.lb_price = ChLabel(item.gameObject, "lb_price");
			item.icon_price = ChSprite(item.gameObject, "icon_price");
			var bt = ChBt<TempleItemUIButton>(item.gameObject, templeItemNames[i]);
			bt.itemUI = item;
			bt.glow = ChSprite(bt.gameObject, "glow");
			item.bt_apply = bt;
		}

		AEPopup pop = ChPopup(null, "temple_effect_applied", typeof(TemplePopupEffectApplied));
		var applied = pop.GetComponent<TemplePopupEffectApplied>();
		applied.lb_title_top = ChLabel(pop.gameObject, "lb_title_top");
		applied.lb_title = ChLabel(pop.gameObject, "lb_title");
		applied.lb_desc = ChLabel(pop.gameObject, "lb_desc");
		applied.uicon = ChUniversal(pop.gameObject, "uicon");
		ChBt<TemplePopupEffectAppliedButton>(pop.gameObject, "bt_temple_ok").glow = Child(pop.gameObject, "glow");
	}

	static void Register_ChamberTemple()
	{
		var go = new GameObject("temple_animation");
		go.SetActive(false);
		var anim = go.AddComponent<TempleAnimation>();
		anim.anim = Child<SkeletonAnimation>(go, "anim");
		anim.anim_heal = Child<SkeletonAnimation>(go, "anim_heal");
		anim.anim_cure = Child<SkeletonAnimation>(go, "anim_cure");
		anim.anim_vit = Child<SkeletonAnimation>(go, "anim_vit");
		anim.anim_str = Child<SkeletonAnimation>(go, "anim_str");
		anim.anim_dex = Child<SkeletonAnimation>(go, "anim_dex");
		anim.anim_int = Child<SkeletonAnimation>(go, "anim_int");
		anim.anim_stats_all = Child<SkeletonAnimation>(go, "anim_stats_all");
		Resources.Register("temple_animation", go);
		go.SetActive(true);
	}
}
