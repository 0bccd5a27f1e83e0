/*
 * Flowgraph node that, on Sync, copies the server version of the table named tableName from the
 * serverInfo input into the shared client info, persists PlayerInfo and continues via Sync.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.requests
{
    [System.Serializable]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphInput("serverInfo", AnchorType.Other)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    public class MarkTableUpToDate : Node
    {
        public string tableName = string.Empty;
        public void Sync()
        {
            var sInfo = getInputValue("serverInfo", null) as ServerInfo;
            // After this, IsTableUpToDate with the same tableName and ServerInfo sees equal
            // versions and takes OnUpToDate, unless its forceDirty is set.
            PlayerInfo.sharedInstance.clientInfo.setTableVersion(tableName, sInfo.getTableVersion(tableName));
            PlayerInfo.sharedInstance.Save();
            SyncVia("Sync");
        }
    }
}
