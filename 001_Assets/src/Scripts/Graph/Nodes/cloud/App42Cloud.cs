/*
 * Sets up the shared cloud services from the apiKey and secretKey inputs. Sync builds a
 * ServiceAPI, stores the storage and custom-code services derived from it in static fields, calls
 * Saga.Cloud.initialize with the same keys, and fires OnSuccess. If building the ServiceAPI
 * throws, it logs the message and fires OnFailed instead.
 */
using UnityEngine;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.customcode;

namespace flowgraph.nodes.cloud
{
    [Serializable]
    [FlowgraphNode("Init")]
    [FlowgraphInput("apiKey", AnchorType.String)]
    [FlowgraphInput("secretKey", AnchorType.String)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]

    public class App42Cloud : Node
    {
        /// <summary>
        /// These fields are static, so other nodes, such as RunCode through codeService, use the
        /// services built by the latest successful Sync.
        /// </summary>
        public static ServiceAPI api = null;
        public static StorageService storageService;
        public static CustomCodeService codeService;

        public void Sync()
        {
            try
            {
                api = new ServiceAPI(getInputString("apiKey", string.Empty), getInputString("secretKey", string.Empty));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
                SyncVia("OnFailed");
                return;
            }
            storageService = api.BuildStorageService();
            codeService = api.BuildCustomCodeService();
            Saga.Cloud.initialize("game_db", getInputString("apiKey", string.Empty), getInputString("secretKey", string.Empty));
            SyncVia("OnSuccess");
        }

    }
}
