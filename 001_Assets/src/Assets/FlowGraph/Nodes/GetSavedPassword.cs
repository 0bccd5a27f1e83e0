/*
 * Runs the same check as the player-id node but without logging. The shared player id, as text,
 * goes to the playerId output and fires OnSuccess, or OnFailed fires when that text is empty.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("playerId", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class GetSavedPassword : Node
    {
        public void Sync()
        {
			string pid = PlayerInfo.sharedInstance.playerId.ToString();
			if (!string.IsNullOrEmpty(pid))
			{
				setValue("playerId", pid);
				SyncVia("OnSuccess");
			}
			else
			{
				SyncVia("OnFailed");
			}
        }
    }
}
