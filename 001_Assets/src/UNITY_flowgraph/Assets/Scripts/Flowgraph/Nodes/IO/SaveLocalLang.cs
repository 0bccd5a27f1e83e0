/*
 * Flowgraph node whose Sync handler immediately continues through OnSuccess and does nothing else.
 */
using UnityEngine;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class SaveLocalLang : Node
    {
        public void Sync()
        {
            SyncVia("OnSuccess");
        }
    }
}
