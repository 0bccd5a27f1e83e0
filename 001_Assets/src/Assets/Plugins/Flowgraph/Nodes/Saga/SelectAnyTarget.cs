/*
 * Flowgraph node that, on Sync, clears the moved flag on every living battle slot, then continues
 * through its Sync output.
 */
using Saga;
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
    [FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
    public class ResetMoved : Node
    {
        public void Sync()
        {
            // Without a battle controller no slot changes, but control still passes on.
            if (BattleController.Instance != null) {
                var slots = BattleController.Instance.AllSlots.Alive();

				foreach (var slot in slots) {
                    slot.setMoved(false);
				}
            }

			SyncVia("Sync");
        }
    }
}
