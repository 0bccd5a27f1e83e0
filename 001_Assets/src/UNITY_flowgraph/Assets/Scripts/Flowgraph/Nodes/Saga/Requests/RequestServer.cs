/*
 * Flowgraph node that, when its Sync input fires, asks the App42 storage service for a server
 * document and routes the flow to OnSuccess or OnFailed. The SDK callbacks only record the outcome
 * in two fields. The node's per-frame update then ends the node, parses the first returned
 * document into a ServerInfo, and publishes it on the serverInfo output.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace flowgraph.nodes.saga.requests
{
    [System.Serializable]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("serverInfo", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestServer : Node, com.shephertz.app42.paas.sdk.csharp.App42CallBack
    {
        /// <summary>
        /// Set by the SDK callbacks or by start, and read by update, which acts only once the
        /// request has finished.
        /// </summary>
        bool finished;
        object result = null;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            finished = false;
            result = null;

            if (Saga.Cloud.IsInitialized())
            {
                Saga.Cloud.storageService.FindDocumentByKeyValue("game_db", "server", "id", "serverInfoId", this);
            }
            else
            {
                // With no initialized cloud, no request is sent, so the next update finds no
                // result and fires OnFailed.
                finished = true;
            }
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning && finished)
            {
                // The node ends before any output fires, so callbacks that arrive later are
                // ignored by their isRunning checks.
                end();
                if (result != null)
                {
                    Storage storage = result as Storage;
                    if (storage != null)
                    {
                        // The response must report success and hold at least one document; only
                        // the first document is parsed.
                        if (((App42Response)storage).IsResponseSuccess() && storage.jsonDocList.Count > 0)
                        {
                            ServerInfo serverInfo = new ServerInfo();
                            if (serverInfo.Parse(storage.jsonDocList[0].jsonDoc))
                            {
                                setValue("serverInfo", serverInfo);
                                SyncVia("OnSuccess");
                                return;
                            }
                        }
                    }
                }
                
                SyncVia("OnFailed");
            }
        }

        public void OnException(Exception ex)
        {
            // A failure clears the result, so update takes the OnFailed branch.
            if (isRunning)
            {
                finished = true;
                result = null;
            }
        }

        public void OnSuccess(object response)
        {
            if (isRunning)
            {
                finished = true;
                result = response;
            }

        }
    }
}
