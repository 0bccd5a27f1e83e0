/*
 * Builds two scenes. UnitInfo gets the top-menu HUD, a SceneUnitInfo root with a
 * BattleStatsCalculator child, a leave button, and a skills popup with its close button.
 * PlayerInfo gets a root with leave and achievements buttons.
 */
using UnityEngine;

// Scenes UnitInfo (the chosen unit: SceneUnitInfo.unitSelected) and PlayerInfo (the player's page, its Achievements button).
public static partial class SceneBuilder
{
	static void Build_UnitInfo()
	{
		BuildTopMenu(Root("HUD"));
		GameObject go = Root("UnitInfo", typeof(SceneUnitInfo));
		go.GetComponent<SceneUnitInfo>().bsCalc = Child<BattleStatsCalculator>(go, "bsCalc");
		Btn<UnitInfoButton>(go, "bt_leave", b => b.action = UnitInfoButton.Action.LeaveScene);
		GameObject skills = Popup(go, "unit_skills");
		Btn<UnitInfoButton>(skills, "bt_close_skills", b => b.action = UnitInfoButton.Action.CloseSkillsPopup);
	}

	static void Build_PlayerInfo()
	{
		GameObject go = Root("PlayerInfo", typeof(ScenePlayerInfo));
		Btn<PlayerInfoButton>(go, "bt_leave", b => b.action = PlayerInfoButton.Action.LeaveScene);
		Btn<PlayerInfoButton>(go, "bt_achievements", b => b.action = PlayerInfoButton.Action.Achievements);
	}
}
