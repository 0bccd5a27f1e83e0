/*
 * When synced, this node always takes its OnFailed exit; it never reads userName and never sets
 * the userId or userName outputs.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("userName", AnchorType.String)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("userId", AnchorType.String)]
    [FlowgraphOutput("userName", AnchorType.String)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestUser : Node
    {
        public void Sync()
        {
            SyncVia("OnFailed");
        }
    }
}
