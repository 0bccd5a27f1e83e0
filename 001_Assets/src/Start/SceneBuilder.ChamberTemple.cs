/*
 * Builds the Temple chamber's stats calculator, animation camera and four temple items, each with
 * its icons, labels, price and apply button. It also registers the temple_animation prefab, which
 * has one Spine animation per effect.
 */
using UnityEngine;

// The Temple chamber (SceneTemple): four temple items, the animation camera;
// the temple_animation prefab (Spine animations, blank art). The applied-effect popup is the Map's (temple_effect).
public static partial class SceneBuilder
{
	/// <summary>
	/// Index i names item i's button, and the same i is cast to TempleItemUI.Type, so this order
	/// and the enum's order must match.
	/// </summary>
	static readonly string[] templeItemNames = { "bt_resurrect", "bt_remove_debuffs", "bt_buff_weak", "bt_buff_strong" };

	static partial void BuildChamber_Temple(GameObject chamber)
	{
		var temple = chamber.GetComponent<SceneTemple>();
		temple.bsCalc = ChCalc(chamber);
		temple.camTempleAnim = Child<Camera>(chamber, "camTempleAnim");
		// The 4 here and in the loop must equal templeItemNames.Length.
		temple.items = new TempleItemUI[4];
		for (int i = 0; i < 4; i++)
		{
			var item = temple.items[i] = Child<TempleItemUI>(chamber, "item" + i);
			item.type = (TempleItemUI.Type)i;
			item.icon = Tk(item.gameObject, "icon");
			item.lb_title = Lb(item.gameObject, "lb_title");
			item.lb_desc = Lb(item.gameObject, "lb_desc");
			item.lb_price = Lb(item.gameObject, "lb_price");
			item.icon_price = Tk(item.gameObject, "icon_price");
			var bt = ChBt<TempleItemUIButton>(item.gameObject, templeItemNames[i]);
			// The button and its item point at each other: itemUI on the button here, and bt_apply
			// on the item two lines below.
			bt.itemUI = item;
			bt.glow = Tk(bt.gameObject, "glow");
			item.bt_apply = bt;
		}
	}

	static void Register_ChamberTemple()
	{
		var go = Prefab("temple_animation");
		var anim = go.AddComponent<TempleAnimation>();
		anim.anim = Child<SkeletonAnimation>(go, "anim");
		anim.anim_heal = Child<SkeletonAnimation>(go, "anim_heal");
		anim.anim_cure = Child<SkeletonAnimation>(go, "anim_cure");
		anim.anim_vit = Child<SkeletonAnimation>(go, "anim_vit");
		anim.anim_str = Child<SkeletonAnimation>(go, "anim_str");
		anim.anim_dex = Child<SkeletonAnimation>(go, "anim_dex");
		anim.anim_int = Child<SkeletonAnimation>(go, "anim_int");
		anim.anim_stats_all = Child<SkeletonAnimation>(go, "anim_stats_all");
	}
}
