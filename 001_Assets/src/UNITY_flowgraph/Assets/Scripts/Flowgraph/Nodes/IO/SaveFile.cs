/*
 * Flowgraph node that, on Sync, writes the string on its Text input to the file named by fileName
 * through UnityFile, then continues via OnSuccess.
 */
using UnityEngine;
using static Saga.Cloud;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("Text", AnchorType.String)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class SaveFile : Node
    {
        public string fileName= string.Empty;
        public void Sync()
        {
            UnityFile.SaveFile(fileName, getInputString("Text", null), false);
            SyncVia("OnSuccess");
        }
    }
}
