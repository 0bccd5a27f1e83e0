/*
 * Tells the battle handler that the battle controller's current turn has started, then continues
 * through Sync.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.events
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [Serializable]
    public class SendTurnStarted : Node
    {

        public void Sync()
        {
            BattleHandler.Instance.callTurnStarted(BattleController.Instance.Turn);
            SyncVia("Sync");
        }
    }

}
