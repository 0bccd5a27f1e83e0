/*
 * Flowgraph node that, on Sync, casts the playerId string input to SafeString, stores it as the
 * shared PlayerInfo playerId, saves PlayerInfo and continues via Sync.
 */
using Saga.Security;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [System.Serializable]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphInput("playerId", AnchorType.String)]
    [FlowgraphOutput("Sync", AnchorType.Event)]
    public class SetPlayerId : Node
    {
        public void Sync()
        {
            PlayerInfo.sharedInstance.playerId = (SafeString)getInputString("playerId", null);
            PlayerInfo.sharedInstance.Save();
            SyncVia("Sync");
        }
    }
}
