/*
 * Flowgraph node whose Sync handler passes control straight on through its OnSuccess output and
 * does no other work.
 */
using Saga;
using Saga.Database.Entities;
using UnityEngine;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class ReadLocalLang : Node
    {
        public void Sync()
        {
            SyncVia("OnSuccess");
        }
    }
}
