/*
 * Flowgraph node that records the configured PvP result on the current battle. For
 * PlayerLeftTheMatch it sends a leave chat message first. It then unsubscribes from and leaves the
 * joined room, clears the room id, and continues through Sync.
 */
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class PvPLeave : Node
	{
		public BattleInfoBase.PvPResult result;

		public PvPLeave()
		{
		}

		public void Sync()
		{
			if ( BattleController.Instance )
			{
				if (BattleController.Instance.battle!=null)
				{
					BattleController.Instance.battle.pvpResult = result;
					// The leave message is a JSON object with op set to leave, sent only for
					// PlayerLeftTheMatch.
					if ( result == BattleInfoBase.PvPResult.PlayerLeftTheMatch)
					{
						if ( AppWarpConnection.Instance )
						{
							SimpleJSON.JSONClass jsonEncode = new SimpleJSON.JSONClass();
							jsonEncode["op"] = "leave";
							AppWarpConnection.Instance.SendChat(jsonEncode.ToString());
						}
					}
				}
			}
			// Room cleanup runs whenever a connection exists, even without a battle controller or
			// battle. The id is cleared only after both calls have used it.
			if ( AppWarpConnection.Instance)
			{
				AppWarpConnection.Instance.UnsubscribeRoom( AppWarpConnection.Instance.joinedRoomId , null);
				AppWarpConnection.Instance.LeaveRoom (AppWarpConnection.Instance.joinedRoomId , null);
				AppWarpConnection.Instance.joinedRoomId = string.Empty;
			}

			SyncVia ("Sync");
		}
	}
}
