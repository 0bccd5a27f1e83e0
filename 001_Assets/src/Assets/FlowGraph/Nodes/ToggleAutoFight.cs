/*
 * Flow-graph node that, on Sync, toggles the battle panel's autofight value and then fires its
 * Sync output.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.panel
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
    [Serializable]
    public class ToggleAutoFight : Node
    {
        public void Sync()
        {
			BattleController.Instance.battlePanel.toggleAutofightValue();
			SyncVia("Sync");
        }
    }

}
