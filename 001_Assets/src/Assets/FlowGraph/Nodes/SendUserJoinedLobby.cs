/*
 * Forwards a lobby join to the matchmaking popup by passing the player id, user name, avatar URL
 * and level inputs to OnPlayerAppeared. If that panel is not found it logs an error instead; Sync
 * fires in both cases.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.events
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphInput("userName", AnchorType.String)]
    [FlowgraphInput("playerId", AnchorType.String)]
    [FlowgraphInput("playerLevel", AnchorType.Integer)]
    [FlowgraphInput("playerAvatarUrl", AnchorType.String)]
    [Serializable]
    public class SendUserJoinedLobby : Node
    {

        public void Sync()
        {
			// The as cast yields null when the found dialog is not a UIPanelMatchMaking, and that
			// is handled the same as not found.
			UIPanelMatchMaking matchMaking = PanelManager.findAllDialogs("popUpMatchMaking") as UIPanelMatchMaking;
			if (matchMaking) 
			{
				string userName 		= getInputString("userName", null);
				string playerId 		= getInputString("playerId", null);
				string playerAvatarUrl 	= getInputString("playerAvatarUrl", null);
				int playerLevel 		= getInputInt("playerLevel");

				matchMaking.OnPlayerAppeared(playerId, userName, playerAvatarUrl, playerLevel);
				GameConsole.LogWarning("A player connected!");
			}
			else
			{
				GameConsole.LogError("Panel not found");
			}

            SyncVia("Sync");
        }
    }

}
