/*
 * Flowgraph node that, on Sync, compares the local version of the table named by tableName with
 * the version held by the ServerInfo on serverInfo, then branches to OnOutDated or OnUpToDate.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.requests
{
    [System.Serializable]
    [FlowgraphOutput("OnOutDated", AnchorType.Event)]
    [FlowgraphInput("serverInfo", AnchorType.Other)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnUpToDate", AnchorType.Event)]
    public class IsTableUpToDate : Node
    {
        /// <summary>
        /// When true, the node takes OnOutDated without consulting either version.
        /// </summary>
        public bool forceDirty = false;
        public string tableName = string.Empty;
        public void Sync()
        {
            var sInfo = getInputValue("serverInfo", null) as ServerInfo;

            // Only a strictly lower local version counts as outdated. Local 3 against server 4
            // goes to OnOutDated, while 4 against 4, or 5 against 4, goes to OnUpToDate. Because
            // of short-circuiting, sInfo is read only when forceDirty is false, so the serverInfo
            // input must carry a ServerInfo in that case.
            if(forceDirty || PlayerInfo.sharedInstance.clientInfo.getTableVersion(tableName) < sInfo.getTableVersion(tableName)){
                SyncVia("OnOutDated");
            }else{
                SyncVia("OnUpToDate");
            }               
        }   
    }
}
