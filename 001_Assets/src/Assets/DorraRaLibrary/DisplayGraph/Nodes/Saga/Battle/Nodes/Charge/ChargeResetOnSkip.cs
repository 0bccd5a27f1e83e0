/*
 * Walks every living hero slot and clears the charged state of the charged ones, passing false to
 * resetChargedState. Uncharged heroes are not touched. Sync fires afterwards, even when no hero
 * was charged.
 */
using UnityEngine;
using Saga.Common;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class ChargeResetOnSkip : Node
	{
		public ChargeResetOnSkip() : base() { }
		
		public void Sync()
		{
			BattleSlots bsArray = BattleController.Instance.AllSlots.AllNotEmpty ().Alive ().WithFraction (Fractions.Hero);
			foreach (BattleSlotBase unit in bsArray)
			{
				if(unit.IsCharged) 
					unit.resetChargedState(false);
			}
			
			SyncVia("Sync");
		}
	}
}
