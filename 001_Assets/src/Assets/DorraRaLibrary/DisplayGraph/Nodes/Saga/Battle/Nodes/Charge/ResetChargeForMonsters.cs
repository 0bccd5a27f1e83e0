/*
 * Hands the list of living, non-empty monster slots to the shared charge bar so it can reset its
 * charge count, then fires Sync.
 */
using UnityEngine;
using Saga.Common;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge {
	[System.Serializable]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class ResetChargeForMonsters : Node {

		public ResetChargeForMonsters () : base()
		{
		}

		public void Sync ()
		{

				BattleSlots bsArray = BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithFraction(Fractions.Monster);
				TempChargeBar.instance.resetActualChargeCount (bsArray);

				SyncVia ("Sync");
		}
	}
}
