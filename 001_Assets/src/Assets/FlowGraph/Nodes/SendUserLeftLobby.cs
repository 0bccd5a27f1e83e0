/*
 * Tells the matchmaking popup that the player with the playerId input has left, logs an error when
 * the panel is missing, and continues through Sync either way.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.events
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphInput("userName", AnchorType.String)]
    [FlowgraphInput("playerId", AnchorType.String)]
    [Serializable]
    public class SendUserLeftLobby : Node
    {

        public void Sync()
        {
			// A dialog of another type casts to null and takes the not-found branch.
			UIPanelMatchMaking matchMaking = PanelManager.findAllDialogs("popUpMatchMaking") as UIPanelMatchMaking;
			if (matchMaking) {
				string userName = getInputString("userName", null);
				matchMaking.OnPlayerDisappeared(getInputString("playerId", null));
				GameConsole.LogWarning("A player disconnected!");
			}
			else {
				GameConsole.LogError("Panel not found");
			}

            SyncVia("Sync");
        }
    }
}
