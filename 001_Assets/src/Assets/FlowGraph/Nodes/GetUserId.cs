/*
 * Publishes the shared user id as text on the userId output and fires OnSuccess, or fires OnFailed
 * without setting the output when the text is empty.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("userId", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class GetUserId : Node
    {
        public void Sync()
        {
			string uid = PlayerInfo.sharedInstance.userId.ToString();
			if (!string.IsNullOrEmpty(uid))
			{
				setValue("userId", uid);
				SyncVia("OnSuccess");
			}
			else
			{
				SyncVia("OnFailed");
			}
        }
    }
}
