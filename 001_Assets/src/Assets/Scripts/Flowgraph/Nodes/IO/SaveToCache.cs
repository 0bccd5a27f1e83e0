/*
 * Flowgraph node that, when its Sync input fires, fetches the value wired to its Data input and
 * then passes control on through its Sync output.
 */
using UnityEngine;
using Saga.Database;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("Data", AnchorType.Other)]
    public class SaveToCache : Node
    {
        public string tableName = string.Empty;
        public void Sync()
        {
            object data = (object)getInputValue("Data", null);
            SyncVia("Sync");
        }
    }
}
