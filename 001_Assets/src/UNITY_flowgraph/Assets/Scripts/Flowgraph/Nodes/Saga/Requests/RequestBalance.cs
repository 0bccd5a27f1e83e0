/*
 * Flowgraph node that makes the stats_sheet balance table available. On Sync it reuses the cached
 * CSV when the client reports no version difference. Otherwise it requests the balance from the
 * server, caches it and records the table as current before firing OnSuccess.
 */
using UnityEngine;
using static Saga.Cloud;
using Saga;
using Saga.Database;
using Saga.Database.Entities;

namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestBalance : Node
    {
        global::RequestBalance request;

        public void Sync()
        {
            // Any nonzero difference forces a server fetch, even when a cached file exists.
            if (PlayerInfo.sharedInstance.clientInfo.getTableVersionDiff("stats_sheet") != 0)
            {
                start();
            }
            else
            {
                string data = UnityFile.ReadFile("stats_sheet.csv", true);
                if (!string.IsNullOrEmpty(data))
                {
                    GameConsole.Log("Balance read from file");
                    SyncVia("OnSuccess");
                }
                else
                {
                    // An empty or missing cache also falls back to the server.
                    start();
                }
            }
        }

        public override void start()
        {
            base.start();
            ALTEVEL.UnifiedRequest.Instance
                .AppendRequest(ALTEVEL.RequestMode.Balance)
                .Send((data) =>
                {
                    // The response can arrive after the node has stopped, and this check keeps a
                    // stale reply from being saved or firing OnSuccess.
                    if (isRunning)
                    {
                        end();

                        string response = data.Balance;
                        UnityFile.SaveFile("stats_sheet.csv", response, true);
                        // This runs after the file is written, so the table's version is recorded
                        // only once its data is on disk.
                        PlayerInfo.sharedInstance.clientInfo.updateTableToServer("stats_sheet");
                        PlayerInfo.sharedInstance.Save();
                        SyncVia("OnSuccess");
                    }
                });
        }
    }
}
