/*
 * On sync it fires OnClose at once and does nothing else, so the flow continues as if the pause
 * screen had closed.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.ui
{
	[FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnClose", AnchorType.Event)]
    [Serializable]
    public class ShowBattlePause : Node
    {
        public void Sync()
        {
			SyncVia("OnClose");
        }
    }
}
