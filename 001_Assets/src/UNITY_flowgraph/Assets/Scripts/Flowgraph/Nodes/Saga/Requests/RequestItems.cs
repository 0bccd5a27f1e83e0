/*
 * Flowgraph node that makes sure the shared item cache is filled, preferring local sources. If the
 * items table is not up to date, it requests the items from the server. Otherwise it keeps a
 * non-empty cache, or parses items.json into the cache, and falls back to the server only when the
 * file reads back null or empty. A received server reply fills the cache, rewrites items.json,
 * marks the items table as matching the server and saves PlayerInfo.
 */
using UnityEngine;
using static Saga.Cloud;
using Saga;
using Saga.Database;
using Saga.Database.Entities;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphOutput("Result", AnchorType.Other)]
    public class RequestItems : Node
    {
        private RequestInventoryItems request;

        public void Sync()
        {
            if(!PlayerInfo.sharedInstance.clientInfo.isUpToDate("items"))
            {
                GameConsole.LogWarning("ITEMS VERSION DIFF " + PlayerInfo.sharedInstance.clientInfo.getTableVersionDiff("items") + " : REQUESTING...");
                start();
            }
            else
            {
                // A count of 0 is treated as an unloaded cache, so even an empty item list in
                // memory triggers a file read.
                if (Cache.sharedInstance.items.Count == 0)
                {
                    string itemsData = UnityFile.ReadFile("items.json", false);
                    if (!string.IsNullOrEmpty(itemsData))
                    {
                        var pDatabase = new ItemList();
                        pDatabase.Parse(itemsData);
                        Cache.sharedInstance.items = pDatabase;
                        
                        GameConsole.LogWarning("ITEMS LOADED FROM FILE");
                        SyncVia("OnSuccess");
                    }else
                    {
                        GameConsole.LogWarning("ITEMS COUNT = 0 & FILEDATA = NULL : REQUESTING...");
                        start();
                    }
                }
                else
                {
                    GameConsole.Log("ITEMS LOADED FROM CACHE" + PlayerInfo.sharedInstance.clientInfo.getTableVersionDiff("items") + " : REQUESTING...");
                    SyncVia("OnSuccess");
                }
            }
        }

        public override void start()
        {
            // The request is created before base.start(), and OnRequestFinished ignores replies
            // once the node is no longer running.
            request = RequestInventoryItems.New(OnRequestFinished, null);
            base.start();
        }

        void OnRequestFinished(SagaRequest request)
        {
            if (isRunning)
            {
                // Any status other than Received goes to OnFailed without touching the cache or
                // the file.
                if (request.status != SagaRequest.Status.Received)
                {
                    SyncVia("OnFailed");
                    end();
                }
                else
                {
                    ItemList list = (request as RequestInventoryItems).Result;
                    Cache.sharedInstance.items = list;
                    // Saving the list here lets a later Sync with an up-to-date table and an empty
                    // cache load from items.json instead of requesting again.
                    UnityFile.SaveFile("items.json", list.ToString(), false);
                    // The table version and PlayerInfo are saved only after the cache and file
                    // hold the new list.
                    PlayerInfo.sharedInstance.clientInfo.updateTableToServer("items");
                    PlayerInfo.sharedInstance.Save();

                    SyncVia("OnSuccess");

                    end();
                }
            }
        }
    }
}
