/*
 * Flowgraph node that asks the cloud storage service for all collections of the game_db database
 * and reports the result on the node's update tick. The service calls back OnSuccess or
 * OnException, and these only record finished and response. While the node runs, update() then
 * either publishes the document list on collections and continues via OnFinished, or continues via
 * OnFailed when no response was stored.
 */
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace flowgraph.nodes.saga.requests
{
    [System.Serializable]
    [FlowgraphOutput("collections", AnchorType.Array)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    public class RequestCollections : Node, com.shephertz.app42.paas.sdk.csharp.App42CallBack
    {
        /// <summary>
        /// finished and response are the hand-off between the service callbacks and update().
        /// start() clears both before each request.
        /// </summary>
        private bool finished = false;
        private object response = null;

		public void Sync()
		{
			start();
		}

        public override void start()
        {
            base.start();
            finished = false;
            response = null;

            Saga.Cloud.storageService.FindAllCollections("game_db", this);
        }

        public override void update(float dt)
        {
            base.update(dt);
            // Nothing happens until a callback has set finished, and nothing happens once the node
            // has ended.
            if (isRunning && finished)
            {
                if (response != null)
                {
                    // A non-null response is cast to Storage, and each document is logged before
                    // the list is published and the node ends.
                    Storage storage = (Storage)response;
                    Debug.LogFormat("REQUEST COLLECTIONS: {0}", storage.GetCollectionName());
                    foreach(Storage.JSONDocument doc in storage.jsonDocList)
                    {
                        Debug.LogFormat("DOCUMENT: {0} CREATED: {1} UPDATES: {2}", doc.jsonDoc, doc.GetCreatedAt(), doc.GetUpdatedAt());
                    }
                    setValue("collections", storage.GetJsonDocList());
                	end();
					SyncVia("OnFinished");
                }
                else
                {
					end();
					SyncVia("OnFailed");
                }
            }
        }

        public void OnException(System.Exception ex)
        {
            // An exception is recorded as finished with no response, which update() turns into
            // OnFailed.
            this.finished = true;
            this.response = null;
        }

        public void OnSuccess(object aresponse)
        {
            this.finished = true;
            this.response = aresponse;
        }
    }
}
