/*
 * Asks the server for PvP battle info between the invader and target player ids taken from the
 * inputs, each defaulting to an empty string. start creates the request with OnRequestFinished as
 * its callback, which does nothing unless the node is still running. The result is published on
 * battleInfo and OnFinished fires only when it exists, has Received status and passes IsValidPvP;
 * every other case fires OnFailed.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("targetPlayerId", AnchorType.String)]
    [FlowgraphInput("invaderPlayerId", AnchorType.String)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("battleInfo", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestPvPBattle : Node
    {
        private RequestPvABattleInfo request;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            string invaderPlayerId = getInputString("invaderPlayerId", String.Empty);
            string targetPlayerId = getInputString("targetPlayerId", String.Empty);
            request = RequestPvABattleInfo.New(invaderPlayerId, targetPlayerId, OnRequestFinished);
        }

        private void OnRequestFinished(SagaRequest request)
        {
            if (isRunning)
            {
                end();
                var result = request as RequestPvABattleInfo;

                if (result != null && result.Result != null)
                {
                    // Status is checked only once a result exists; a missing result goes to
                    // OnFailed whatever its status.
                    if (request.status != SagaRequest.Status.Received)
                    {
                        SyncVia("OnFailed");
                        return;
                    }
                    if (result.Result.IsValidPvP())
                    {
                        setValue("battleInfo", result.Result);
                        SyncVia("OnFinished");
                    }
                    else
                    {
                        SyncVia("OnFailed");
                    }
                }
                else
                {
                    SyncVia("OnFailed");
                }
            }
        }
    }

}
