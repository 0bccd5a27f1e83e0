/*
 * Looks up a player by the userId input through a RequestPlayer call. When the reply arrives with
 * Received status, it publishes the player's id and level and fires OnFinished; any other status
 * fires OnFailed.
 */
using System;
using UnityEngine;
using Saga.Database.Entities;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("userId", AnchorType.String)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("playerId", AnchorType.String)]
    [FlowgraphOutput("playerLevel", AnchorType.Integer)]
    [FlowgraphOutput("playerAvatarUrl", AnchorType.String)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestPlayerInfoByUserId : Node
    {
        private RequestPlayer request;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            // A missing userId input is passed on as null.
            request = RequestPlayer.New(getInputString("userId", null), OnRequestFinished);
        }

        /// <summary>
        /// The parameter shadows the request field, so the callback inspects the reply object it is
        /// handed.
        /// </summary>
        private void OnRequestFinished(SagaRequest request)
        {
            if (isRunning)
            {
                end();
                // end runs before the status check, so the node stops running whichever output
                // fires.
                if (request.status != SagaRequest.Status.Received)
                {
                    SyncVia("OnFailed");
                    return;
                }

                var result = (request as RequestPlayer).Result;
                setValue("playerId", result.Id.ToString());
				setValue("playerAvatarUrl", "http://google.images.com");
                setValue("playerLevel", result.Level);
                SyncVia("OnFinished");
            }
        }
    }

}
