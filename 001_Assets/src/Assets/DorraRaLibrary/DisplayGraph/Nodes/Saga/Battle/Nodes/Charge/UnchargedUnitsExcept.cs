/*
 * Clears the charge of every living, charged hero except the unit on exceptUnit. It fires OnFound
 * if at least one hero was reset and OnNotFound if none was. Sync fires after either event.
 */
using UnityEngine;
using Saga.Common;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnFound", AnchorType.Event)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("exceptUnit", AnchorType.Other)]
	[FlowgraphOutput("OnNotFound", AnchorType.Event)]
	public class UnchargedUnitsExcept : Node
	{
		/// <summary>
		/// Passed straight to resetChargedState for each reset hero.
		/// </summary>
		public bool skillUsed = true;
		
		public UnchargedUnitsExcept() : base() { }
		
		public void Sync()
		{
			BattleSlotBase exceptUnit = getInputValue("exceptUnit", null) as BattleSlotBase;
			bool found = false;
			BattleSlots bsArray = BattleController.Instance.AllSlots.AllNotEmpty ().Alive ().WithFraction (Fractions.Hero);
			foreach (BattleSlotBase unit in bsArray)
			{
				if (unit.IsCharged) {
					// With no exceptUnit, every charged hero is reset. The test compares
					// references, so only that exact slot is spared.
					if (exceptUnit == null || exceptUnit != unit){
						unit.resetChargedState(skillUsed);
						found = true;
					}
				}
			}
			
			if (found) {
				SyncVia("OnFound");
			} else {
				SyncVia("OnNotFound");
			}
			
			SyncVia("Sync");
		}
	}
}
