using UnityEngine;
using System;

namespace flowgraph.nodes.common
{
 [Serializable]
    [FlowgraphOutput("Sync", Type = AnchorType.Default)]  
    [FlowgraphNode("Start", "FF0000")]
    public class Start : Node
    {
        /// <summary>
        /// Name of the sync node to execute when we start.
        /// </summary>
        public string SyncName = "Sync";

        public void Sync()
        {
            SyncVia("Sync");
        }
    }
}
