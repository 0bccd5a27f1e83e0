/*
 * Loads the shared PlayerInfo and publishes its user id, name and password as text outputs, then
 * always continues through Sync with no validity check.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    // Getting globals for userId, userPass, userName;
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphOutput("userId", AnchorType.String)]
    [FlowgraphOutput("userName", AnchorType.String)]
	[FlowgraphOutput("userPass", AnchorType.String)]
    [Serializable]
    public class GetUser : Node
    {
        public void Sync()
        {
            // Load runs before the reads, so the three outputs come from the freshly loaded values
            // rather than whatever the shared instance held before.
            PlayerInfo.sharedInstance.Load();
            string userId = PlayerInfo.sharedInstance.userId.ToString();
            string userName = PlayerInfo.sharedInstance.userName.ToString();
            string userPass = PlayerInfo.sharedInstance.userPass.ToString();

			// Set the globals.
			setValue("userId", userId);
			setValue("userName", userName);
			setValue("userPass", userPass);
			SyncVia("Sync");
		}
	}
}
