/*
 * Clears the charged state of the unit on the unit input, passing true to resetChargedState. A
 * null or non-slot input skips the reset, but Sync still fires.
 */
using UnityEngine;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	
	[FlowgraphInput("unit", AnchorType.Other)]
	public class ChargeReset : Node
	{
		public ChargeReset() : base() { }
		
		public void Sync()
		{
			BattleSlotBase unit = getInputValue("unit", null) as BattleSlotBase;
			
			if (unit != null)
			{
				unit.resetChargedState(true);
			}
			
			SyncVia("Sync");
		}

	}
}
