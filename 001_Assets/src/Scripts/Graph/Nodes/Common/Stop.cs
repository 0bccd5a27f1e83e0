/*
 * Sync calls end() on the node in nodeToGo, then fires this node's own Sync output.
 */
using System;

namespace flowgraph.nodes.common
{

  
[Serializable] 
[FlowgraphInput("Sync", Type = AnchorType.Default)]  
    [FlowgraphNode("Stop")]
    [FlowgraphOutput("Sync", Type = AnchorType.Default)]
    public class Stop : Node
    {
        public Node nodeToGo;

        public void Sync()
        {
            nodeToGo.end();

            SyncVia("Sync");
        }
    }
}
