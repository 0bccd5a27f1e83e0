/*
 * Flowgraph node that, on Sync, starts a request carrying the userId and fbUserId inputs and
 * routes to OnSuccess or OnFailed when the request reports that it finished. The nested request
 * type is built and started in one call by New. New attaches the delegates before calling start,
 * so a notification raised during start still reaches them.
 */
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp;
using System;
using static Saga.Cloud;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphInput("fbUserId", AnchorType.String)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphInput("userId", AnchorType.String)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    public class RequestUpdateUserFacebookId : Node
    {
        public class SagaRequestUpdateUserFacebookId : SagaRequest
        {
            public string userId;
            public string facebookId;

            public static SagaRequestUpdateUserFacebookId New(string uid, string fid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
            {
                var newRequest = new SagaRequestUpdateUserFacebookId();
                if (started != null)
                {
                    newRequest.OnRequestStarted += started;
                }
                if (finished != null)
                {
                    newRequest.OnRequestFinished += finished;
                }
                newRequest.facebookId = fid;
                newRequest.userId = uid;
                newRequest.options = SagaRequest.Options.Timeout;
                newRequest.start();
                return newRequest;
            }

            public override void send()
            {
            }
        }

        public void Sync()
        {
            // The node starts first so that isRunning is already true if the finish callback
            // fires.
            start();
            // A missing input yields null, which is passed into the request as is.
            SagaRequestUpdateUserFacebookId.New((string)getInputString("userId", null), (string)getInputString("fbUserId", null), OnRequestFinished, null);
        }

        void OnRequestFinished(SagaRequest request)
        {
            // Finishes that arrive after the node stopped are ignored, so each run fires at most
            // one output.
            if (isRunning)
            {
                end();
                // Only the Received status counts as success, and any other status routes to
                // OnFailed.
                SyncVia(request.status != SagaRequest.Status.Received ? "OnFailed" : "OnSuccess");
            }
        }
    }
}
