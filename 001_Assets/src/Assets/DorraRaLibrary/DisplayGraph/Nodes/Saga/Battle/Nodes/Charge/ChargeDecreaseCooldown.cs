/*
 * Advances one unit's charge cooldown and routes control on whether that unit is now charged. When
 * a unit is charged, its super skill goes out on the skill output before OnCharged fires. A
 * missing unit takes the OnNotCharged path. Sync fires last in every case.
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
	[FlowgraphOutput("skill", AnchorType.Other)]
	public class ChargeDecreaseCooldown : Node
	{
		public ChargeDecreaseCooldown() : base() { }
		
		public void Sync()
		{
			BattleSlotBase unit = getInputValue("unit", null) as BattleSlotBase;
			
			if (unit != null) {
				unit.decreaseChargeCooldown();

				// IsCharged is read after decreaseChargeCooldown, so the step that finishes the
				// cooldown is reported as charged on this same call. On the not-charged path this
				// call leaves skill unset.
				if (unit.IsCharged) {
						
					setValue ("skill", unit.SuperSkill);
					SyncVia ("OnCharged");
				} else {
					SyncVia ("OnNotCharged");
				}
			} else {
				SyncVia("OnNotCharged");
			}
			
			SyncVia("Sync");
		}
	}
}
