/*
 * Copies the shared player's id into the playerId output as text when Sync arrives. If that text
 * is non-empty it fires OnSuccess; otherwise it logs an error and fires OnFailed.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("playerId", AnchorType.String)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class GetPlayerId : Node
    {
        public void Sync()
        {
            string pid = PlayerInfo.sharedInstance.playerId.ToString();
            // An empty id counts as failure, so playerId is left unset and only OnFailed fires.
            if (!string.IsNullOrEmpty(pid))
            {
                setValue("playerId", pid);
                SyncVia("OnSuccess");
            }
            else
            {
                Debug.LogError("Player id is NULL");
                SyncVia("OnFailed");
            }
        }
    }
}
