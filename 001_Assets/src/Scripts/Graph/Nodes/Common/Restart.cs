/*
 * Restarts the graph this node belongs to: Sync stops it and starts it again from the entry named
 * by SyncName.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.common
{
        [Serializable]
        [FlowgraphInput("Sync", Type = AnchorType.Default)]
        [FlowgraphNode("Restart")]
        public class Restart : Node
        {
            public string SyncName = "Sync";

            public void Sync()
            {
                graph.Stop();
                graph.startGraph(SyncName);
            }
        }
}
