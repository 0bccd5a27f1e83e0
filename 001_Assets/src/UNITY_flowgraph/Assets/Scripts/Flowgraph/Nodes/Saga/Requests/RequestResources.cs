/*
 * Flowgraph node that, on Sync, creates a RequestUpdates request and routes on its final status:
 * Received continues via OnSuccess, and any other status continues via OnFailed.
 */
using UnityEngine;
using static Saga.Cloud;
using Saga;
using Saga.Database;
using Saga.Database.Entities;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    public class RequestResources : Node
    {
        private RequestUpdates request;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            request = RequestUpdates.New(OnRequestFinished, null);
            base.start();
        }

        void OnRequestFinished(SagaRequest request)
        {
            // This handler does not check isRunning, so every finish callback fires an output.
            if (request.status != SagaRequest.Status.Received)
            {
                // In both branches the output is fired before end() is called.
                SyncVia("OnFailed");
                end();
            }
            else
            {
                SyncVia("OnSuccess");
                end();
            }
        }
    }
}
