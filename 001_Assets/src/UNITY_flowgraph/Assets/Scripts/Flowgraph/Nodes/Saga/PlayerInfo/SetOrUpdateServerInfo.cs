/*
 * Flowgraph node that, on Sync, stores the ServerInfo wired to serverInfo in the shared PlayerInfo
 * client info. It logs an error when the input is missing or of another type, since "as" then
 * yields null. It continues via Sync in both cases.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [System.Serializable]
    [FlowgraphNode("SetOrUpdateServerInfo")]
    [FlowgraphInput("serverInfo", AnchorType.Other)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    public class SetOrUpdateServerInfo : Node
    {
        public void Sync()
        {
            var serverInfo = getInputValue("serverInfo", null) as ServerInfo;
            if(serverInfo != null)
                PlayerInfo.sharedInstance.clientInfo.setServerInfo(serverInfo);
            else
                GameConsole.LogError("Server Info is NULL!");

            SyncVia("Sync");
        }
    }
}
