/*
 * Calls setTurn on the battle panel with the node's configured relation, then passes control
 * straight on through Sync.
 */
using System;
using UnityEngine;
using Saga.Common;

namespace flowgraph.nodes.saga.battle.panel
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [Serializable]
    public class SetMode : Node
    {
        public Relation relation;
        public void Sync()
        {
            BattleController.Instance.battlePanel.setTurn(relation);
            SyncVia("Sync");
        }
    }
}
