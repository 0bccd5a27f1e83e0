/*
 * Flowgraph node that, on Sync, casts the userId string input to SafeString, stores it as the
 * shared PlayerInfo userId, saves PlayerInfo and continues via Sync.
 */
using Saga.Security;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [System.Serializable]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("userId", AnchorType.String)]
    [FlowgraphOutput("Sync", AnchorType.Event)]
    public class SetUserId : Node
    {
        public void Sync()
        {
            PlayerInfo.sharedInstance.userId = (SafeString)getInputString("userId", null);
            PlayerInfo.sharedInstance.Save();
            SyncVia("Sync");
        }
    }
}
