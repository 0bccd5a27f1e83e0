/*
 * Advances the shared monster charge bar by one step, using the count of living, non-empty monster
 * slots. When that step reports a charge, the bar charges the next monster from the same list.
 * Sync fires after OnCharged or OnNotCharged.
 */
using UnityEngine;
using Saga.Common;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	
	[FlowgraphOutput("OnCharged", AnchorType.Bool)]
	[FlowgraphOutput("OnNotCharged", AnchorType.Bool)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class ChargeDecreaseCooldownForMonsters : Node
	{
		public ChargeDecreaseCooldownForMonsters() : base() { }
		
		public void Sync()
		{
			BattleSlots bsArray = BattleController.Instance.AllSlots.AllNotEmpty ().Alive ().WithFraction (Fractions.Monster);
			// The count comes from the filtered list, so dead monsters and empty slots do not add
			// to it. The same list is passed to chargeNextMonster below.
			bool charged = TempChargeBar.instance.decreaseChargeCooldown (bsArray.Count);
			
			if (charged) {
				TempChargeBar.instance.chargeNextMonster(bsArray);
				SyncVia ("OnCharged");
			} else {
				SyncVia ("OnNotCharged");
			}
			
			SyncVia("Sync");
		}
	}
}
