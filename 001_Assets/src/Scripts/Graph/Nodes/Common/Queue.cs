/*
 * Buffers Item inputs and hands them out one at a time. Sync enqueues an item, and Increment
 * dequeues the next one onto the Item output and fires Sync, or ends the node once the queue is
 * empty.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.common
{




 [Serializable]
[FlowgraphOutput("Sync", AnchorType.Default)]  
    [FlowgraphInput("Increment", AnchorType.Function)]
    [FlowgraphNode("Queue")]
    [FlowgraphInput("Sync", Type = AnchorType.Default)]
    [FlowgraphInput("Item", AnchorType.Array)]
    [FlowgraphOutput("Item", AnchorType.Other)]
    public class Queue : Node
    {
        private System.Collections.Generic.Queue<object> queue = new System.Collections.Generic.Queue<object>();

        public void Sync()
        {
            Debug.Log("USER JOINED");

            object item = getInputValue("Item");
            queue.Enqueue(item);

            // Only an idle node releases an item at once; while it is running, new items wait for
            // the next Increment call.
            if (!isRunning)
            {
                start();
                Increment();
            }
        }

        public void Increment()
        {
            if (queue.Count > 0)
            {
                object item = queue.Dequeue();
                setValue("Item", item);
                SyncVia("Sync");
            }
            else
            {
                end();
            }
        }
    }
}
