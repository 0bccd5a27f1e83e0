/*
 * Flowgraph node with a Sync input and OnSuccess and OnFailed outputs, whose Sync handler performs
 * no work and triggers neither output.
 */
using UnityEngine;
using static Saga.Cloud;
using Saga;
using Saga.Database;
using Saga.Database.Entities;

namespace flowgraph.nodes.IO
{
    [System.Serializable]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    public class SaveLocalBalance : Node
    {
        public void Sync()
        {
        }
    }
}
