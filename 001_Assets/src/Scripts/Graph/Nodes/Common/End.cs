using UnityEngine;
using System;

namespace flowgraph.nodes.common
{
[Serializable]
    [FlowgraphInput("Sync", Type = AnchorType.Default)]   
    [FlowgraphNode("End", "FF0000")]
    public class End : Node
    {
        /// <summary>
        /// The caller(parent) node must be synced with this name when we call this node.
        /// </summary>
        public bool SyncNode = true;
        /// <summary>
        /// Name of the sync node to execute when we are done with end.
        /// </summary>
        public string SyncName = "Sync";

        public override void init()
        {
            base.init();
        }

        public void Sync()
        {
            // Sync is how the parent node gets resumed, so a graph without a parent has nobody to
            // notify and is just stopped.
            if (graph.parentNode != null)
            {
                if (SyncNode)
                {
                    // Only an Execute parent receives SyncName; any other parent gets a plain
                    // end() with no name.
                    if (graph.parentNode is Execute){
						(graph.parentNode as Execute).end ( SyncName );
					}
					else
						graph.parentNode.end();
                }
                else
                {
                    //Shutdown all nodes(including end node). Stoping the graph now!
                    
                    foreach (Node n in graph.nodes)
                    {
                        n.forceEnd();
                        n.isRunning = false;
                    }
                    // With SyncNode off, the parent is not resumed; the whole graph and its parent
                    // are marked stopped instead.
                    graph.isRunning = false;
                    graph.parentNode.isRunning = false;
                }
            }
            else
            {
                Debug.LogWarning("The end's graph has no parent node. Ignoring.");
                foreach (Node n in graph.nodes)
                {
                    n.forceEnd();
                    n.isRunning = false;
                }
                graph.isRunning = false;
            }
        }
    }
}
