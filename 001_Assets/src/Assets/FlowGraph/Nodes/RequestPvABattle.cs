/*
 * Requests PvA battle info for the playerId input. On a Received reply it puts the result on
 * battleInfo and fires OnFinished; any other status fires OnFailed.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("playerId", AnchorType.String)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("battleInfo", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestPvABattle : Node
    {
        private RequestPvABattleInfo request;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            string playerId = getInputString("playerId", String.Empty);
            // A missing playerId becomes an empty string, and the second argument is always empty.
            request = RequestPvABattleInfo.New(playerId, String.Empty, OnRequestFinished);
        }

        private void OnRequestFinished(SagaRequest request)
        {
            // Replies that arrive after the node has stopped running are ignored; otherwise end is
            // called before either output fires.
            if (isRunning)
            {
                end();
                if (request.status != SagaRequest.Status.Received)
                {
                    SyncVia("OnFailed");
                    return;
                }
                setValue("battleInfo", (request as RequestPvABattleInfo).Result);
                SyncVia("OnFinished");
            }
        }
    }

}
