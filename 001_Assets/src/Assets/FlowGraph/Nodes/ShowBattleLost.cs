/*
 * Shows the defeat popup named by popUpId and waits for its result. Ok fires OnOk and any other
 * result fires OnRestart; if no popup is returned, nothing fires.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.ui
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnRestart", AnchorType.Event)]
    [FlowgraphOutput("OnOk", AnchorType.Event)]
    [Serializable]
    public class ShowBattleLost : Node
    {
        public string popUpId = "popUpDefeat";

        public void Sync()
        {
            PanelPopUpHelper popup = PanelManager.showAllDialogs(popUpId);
            if (popup) popup.OnPanelResult += result => SyncVia(result == DialogResult.Ok ? "OnOk" : "OnRestart");
        }
    }
}
