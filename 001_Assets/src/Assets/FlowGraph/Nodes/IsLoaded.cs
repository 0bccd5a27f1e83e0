/*
 * Routes an incoming Sync to OnLoaded or OnNotLoaded according to a flag set inside Sync itself,
 * without consulting any outside state.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.panel
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnLoaded", AnchorType.Event)]
    [FlowgraphOutput("OnNotLoaded", AnchorType.Event)]
    [Serializable]
    public class IsLoaded : Node
    {
        public void Sync()
        {

            var isLoaded = true;
            if (isLoaded)
                SyncVia("OnLoaded");
            else
                SyncVia("OnNotLoaded");
        }
    }

}
