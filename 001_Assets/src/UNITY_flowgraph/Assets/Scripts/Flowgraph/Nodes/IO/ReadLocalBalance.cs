/*
 * Flowgraph node that, on Sync, reads stats_sheet.csv through UnityFile with the flag argument set
 * to true, then continues via OnSuccess.
 */
using UnityEngine;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    public class ReadLocalBalance : Node
    {
        public void Sync()
        {
            string data = UnityFile.ReadFile("stats_sheet.csv", true);
            SyncVia("OnSuccess");
        }
    }
}
