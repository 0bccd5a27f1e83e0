/*
 * Runs a nested Graph as one node: a sync starts the child graph from the input's name, update
 * forwards dt to it, and ending the node stops the child graph and fires one of this node's
 * outputs. Both init and start point childGraph.parentNode at this node.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace flowgraph.nodes.common
{
[Serializable]
   
    [FlowgraphOutput("Sync", Type = AnchorType.Default)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphNode("Graph")]
    public class Execute : Node
    {
        public Graph childGraph;

        /// <summary>
        /// Returns the End nodes in childGraph whose SyncNode is set and whose SyncName is
        /// non-empty; with no childGraph the list is empty.
        /// </summary>
        public List<End> findAllEnds()
        {
            var result = new List<End>();
            if (childGraph != null)
            {
                foreach (Node n in childGraph.nodes)
                {
                    if (n is End)
                    {
                        var end = n as End;
                        if (end.SyncNode && end.SyncName != null && end.SyncName != string.Empty)
                        {
                            result.Add(end);
                        }
                    }
                }
            }
            return result;
        }

        public override void init()
        {
            base.init();
            if(childGraph != null){
                childGraph.parentNode = this;
            }
            acceptsEvents = true;
        }

        /// <summary>
        /// This skips the reflection lookup in Node.SyncFrom, so any input name starts the child
        /// graph and is passed on as its start name.
        /// </summary>
        public override void SyncFrom(string func)
        {
            start (func);
        }

        public void start(string inputName)
        {
            base.start();
            if (childGraph != null)
            {
                childGraph.parentNode = this;
                GameConsole.Log("Executing child graph " + childGraph.name  +" parent = " + childGraph.parentNode.Title);
                childGraph.startGraph( inputName);
            }
            else
            {
                GameConsole.LogError("This graph node has no child graph!");
            }
        }

        /// <summary>
        /// Unlike end(), this overload fires the output named by via instead of Sync.
        /// </summary>
        public void end( string via){
            base.end();
            if (childGraph != null)
            {
                childGraph.Stop();
                SyncVia(via);
            }
            else
            {
                GameConsole.LogError("This graph node has no child graph!");
            }
        }

        public override void end()
        {
            base.end();
            if (childGraph != null)
            {
                GameConsole.Log("Finished executing child graph " + childGraph.name);
                childGraph.Stop();
                SyncVia("Sync");
            }
            else
            {
                GameConsole.LogError("This graph node has no child graph!");
            }
        }

        /// <summary>
        /// Stops the child graph without calling end(), so isRunning is left unchanged and no
        /// output fires.
        /// </summary>
        public override void forceEnd()
        {
            childGraph.Stop();
        }

        /// <summary>
        /// The child graph is ticked on every update, whether or not this node is running.
        /// </summary>
        public override void update(float dt)
        {
            base.update(dt);
            if (childGraph != null)
            {
                childGraph.update(dt);
            }
        }
    }
}
