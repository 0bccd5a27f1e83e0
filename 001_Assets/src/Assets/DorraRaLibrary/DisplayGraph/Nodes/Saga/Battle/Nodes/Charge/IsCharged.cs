/*
 * Picks the skill a unit will use and sends it out as updatedSkill. A unit that is charged and can
 * apply the charge gets its super skill and fires OnCharged. Any other unit gets its active skill
 * and fires OnNotCharged. Without a unit, the itemSkill input is passed through instead.
 */
using UnityEngine;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	
	[FlowgraphOutput("OnCharged", AnchorType.Event)]
	[FlowgraphOutput("OnNotCharged", AnchorType.Event)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	
	[FlowgraphInput("unit", AnchorType.Other)]
	[FlowgraphOutput("updatedSkill", AnchorType.Other)]

	[FlowgraphInput("itemSkill", AnchorType.Other)]
	[FlowgraphOutput("unit", AnchorType.Other)]
	public class IsCharged : Node
	{
		public IsCharged() : base() { }
		
		public void Sync()
		{
			BattleSlotBase unit = getInputValue("unit", null) as BattleSlotBase;
			if (unit != null) {
				// The unit is echoed to the unit output only on this path. With no unit, that
				// output is left unset by this call.
				setValue("unit", unit);
				if (unit.IsCharged && unit.CanApplyCharge) {
					setValue ("updatedSkill", unit.SuperSkill);
					SyncVia ("OnCharged");
				} else {
					setValue ("updatedSkill", unit.ActiveSkill);
					SyncVia ("OnNotCharged");
				}
			} else {

				// The itemSkill input becomes null when it is not a SkillInfo, and that null is
				// then sent out as updatedSkill.
				SkillInfo skill = getInputValue("itemSkill", null) as SkillInfo;
				setValue("updatedSkill", skill);
				SyncVia ("OnNotCharged");
			}
			
			SyncVia("Sync");
		}
	}
}
