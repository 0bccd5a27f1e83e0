/*
 * Signals the battle handler that a wave has ended for the side chosen in the relation field, then
 * continues through Sync.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.events
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [Serializable]
    public class SendWaveEnded : Node
    {
        public Saga.Common.Relation relation;
        public void Sync()
        {
            BattleHandler.Instance.callWaveEnded(relation);
            SyncVia("Sync");
        }
    }

}
