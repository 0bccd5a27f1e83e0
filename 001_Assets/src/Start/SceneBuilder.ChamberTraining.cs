/*
 * Builds the Training chamber's object tree. SceneTraining gets its calculator and a scroll list
 * whose row sample carries a TrainingItemUI wired to its icons, labels, XP bar and fill, trail
 * particles and cost block. It also gets the level_up popup with its cost label and yes and no
 * buttons.
 */
using UnityEngine;

// The Training chamber (SceneTraining): the units list and the level_up popup.
public static partial class SceneBuilder
{
	static partial void BuildChamber_Training(GameObject chamber)
	{
		var training = chamber.GetComponent<SceneTraining>();
		training.bsCalc = ChCalc(chamber);

		GameObject row;
		training.scrollView = ChScroll(chamber, "scrollView", 3, out row);
		var item = row.AddComponent<TrainingItemUI>();
		item.icon = IconRenderer(row, "icon");
		item.tier = IconRenderer(row, "tier");
		item.unitName = Lb(row, "unitName");
		item.unitRace = Lb(row, "unitRace");
		item.unitClass = Lb(row, "unitClass");
		item.unitLevel = Lb(row, "unitLevel");
		item.unitXPCur = Lb(row, "unitXPCur");
		item.unitXPMax = Lb(row, "unitXPMax");
		item.lb_info_upgrade = Lb(row, "lb_info_upgrade");
		item.xpBar = Child<AEProgressBar>(row, "xpBar");
		item.xpBar.fill = Child(item.xpBar.gameObject, "fill").transform;
		item.ps_trail = Child<ParticleSystem>(row, "ps_trail");
		item.block_buy = Child(row, "block_buy");
		item.lb_cost = Lb(item.block_buy, "lb_cost");
		// Both buttons hold the same TrainingItemUI. The upgrade button under block_buy keeps its
		// default action, and the info button on the row is switched to UnitInfo.
		var bt = ChBt<TrainingItemUIButton>(item.block_buy, "bt_upgrade");
		bt.trainItem = item;
		item.bt_upgrade = bt;
		bt = ChBt<TrainingItemUIButton>(row, "bt_unit_info");
		bt.trainItem = item;
		bt.action = TrainingItemUIButton.Action.UnitInfo;

		AEPopup pop = ChPopup(chamber, "level_up");
		training.lb_lvlup_cost = Lb(pop.gameObject, "lb_lvlup_cost");
		ChBt<TrainingButton>(pop.gameObject, "bt_levelup_yes").action = TrainingButton.Action.LevelUpYes;
		ChBt<TrainingButton>(pop.gameObject, "bt_levelup_no").action = TrainingButton.Action.LevelUpNo;
	}
}
