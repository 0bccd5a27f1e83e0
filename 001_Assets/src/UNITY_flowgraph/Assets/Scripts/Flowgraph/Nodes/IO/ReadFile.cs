/*
 * Flowgraph node that, on Sync, reads the file named by fileName through UnityFile, publishes the
 * text on its Text output and then continues via OnSuccess.
 */
using UnityEngine;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphOutput("Text", AnchorType.String)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    public class ReadFile : Node
    {
        public string fileName = string.Empty;
        public void Sync()
        {
            string data = UnityFile.ReadFile(fileName, false);
            // Text is set before SyncVia, so nodes reached through OnSuccess can already read it.
            setValue("Text", data);
            SyncVia("OnSuccess");
        }
    }
}
