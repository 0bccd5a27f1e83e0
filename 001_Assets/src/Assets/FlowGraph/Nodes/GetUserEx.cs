/*
 * Loads the shared PlayerInfo and splits the flow on whether its user info is valid. Valid data
 * goes out as it is via OnOldUser. Invalid data has its userName replaced by the device name and
 * leaves via OnNewUser.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.data
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnOldUser", AnchorType.Event)]
    [FlowgraphOutput("OnNewUser", AnchorType.Event)]
    [FlowgraphOutput("userName", AnchorType.String)]
    [FlowgraphOutput("userPass", AnchorType.String)]
    [Serializable]
    public class GetUserEx : Node
    {
        public void Sync()
        {
			PlayerInfo.sharedInstance.Load();
            string userName = PlayerInfo.sharedInstance.userName.ToString();
            string userPass = PlayerInfo.sharedInstance.userPass.ToString();

			// In both branches userPass is the loaded password and only the name differs: an
			// invalid record yields userName = deviceName.
			if (!PlayerInfo.sharedInstance.isUserInfoValid())
            {
                Debug.LogError("Invalid user info");
                userName = PlayerInfo.sharedInstance.deviceName;
                setValue("userName", userName);
                setValue("userPass", userPass);
                SyncVia("OnNewUser");
            }
            else
            {
                setValue("userName", userName);
                setValue("userPass", userPass);
                SyncVia("OnOldUser");
            }
        }
    }
}
