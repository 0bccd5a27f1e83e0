/*
 * Reads the unit input and fires Sync; it makes no other call on the unit or the battle state.
 */
using UnityEngine;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge{
	[System.Serializable]

	[FlowgraphInput("unit", AnchorType.Other)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class UnchargeUnit : Node
	{
		public UnchargeUnit() : base() { }
		
		public void Sync()
		{
			BattleSlotBase unit = getInputValue("unit", null) as BattleSlotBase;
			
			SyncVia("Sync");
		}
	}
}
