/*
 * Shows the victory popup named by popUpId and fires OnClose once the popup is hidden; if no popup
 * is returned, no output fires.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.ui
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnClose", AnchorType.Event)]
    [Serializable]
    public class ShowBattleWon : Node
    {
        public string popUpId = "popUpVictory";

        public void Sync()
        {
            PanelPopUpHelper popup = PanelManager.showAllDialogs(popUpId);
            if (popup) popup.OnPanelHidden += () => SyncVia("OnClose");
        }
    }
}
