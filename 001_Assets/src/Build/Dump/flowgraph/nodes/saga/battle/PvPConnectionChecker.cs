/*
 * Watches a PvP session as a flowgraph node. start subscribes to the room-leave and chat events
 * from AppWarpConnection and to the battle-ended event. end detaches these handlers, along with
 * the handler on the connection-lost dialog. A "leave" chat message from the other player records
 * that the enemy left and fires OnEnemyLeft. A user leaving the room before any result is recorded
 * shows the dialog: Ok fires OnSessionResumed, while Cancel ends the node and fires
 * OnSessionDestroyed.
 */
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnEnemyLeft", AnchorType.Event)]
	[FlowgraphOutput("OnSessionResumed", AnchorType.Event)]
	[FlowgraphOutput("OnSessionDestroyed", AnchorType.Event)]
	public class PvPConnectionChecker : Node
	{
		public PvPConnectionChecker()
		{
		}

		public void Sync()
		{
			start ();
		}

		public override void start()
		{
			base.start ();
			AppWarpConnection.Instance.OnUserLeftRoom += Instance_OnUserLeftRoom;
			AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
			BattleHandler.Instance.OnBattleEnded += Instance_OnBattleEnded;
		}

		void Instance_OnChatReceiver (string message, string sender)
		{
			var playerData = BattleController.Instance.battle.getCurrentPlayerData();
			
			// Messages whose sender matches the local player's user name are ignored.
			if (sender != playerData.userName)
			{
				// The message is parsed as JSON, and only its "op" field is read.
				var json = SimpleJSON.JSON.Parse (message).AsObject;
				if (json != null)
				{
					var op = json ["op"].Value;
					if (op == "leave")
					{
						// The result is recorded before end, so any later room-leave event sees a
						// result and shows no dialog.
						BattleController.Instance.battle.pvpResult =  BattleInfoBase.PvPResult.EnemyLeftTheMatch;
						end();
						SyncVia("OnEnemyLeft");
					}
				}
			}
		}

		void Instance_OnBattleEnded (Saga.Common.Relation turn)
		{
			end ();
		}

		public override void end()
		{
			// Only this node's handler is removed from the dialog; the dialog itself is left as it
			// is.
			var matchMakingConnectionLost = PanelManager.findAllDialogs("popUpPvPLost") as UIPanelMatchmakingConnectionLost ;
			if ( matchMakingConnectionLost != null)
			{
				if ( matchMakingConnectionLost.OnPanelResult != null )
				{
					matchMakingConnectionLost.OnPanelResult -=  OnPanelResult;
				}
			}
			AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;
			BattleHandler.Instance.OnBattleEnded -= Instance_OnBattleEnded;
			AppWarpConnection.Instance.OnUserLeftRoom -= Instance_OnUserLeftRoom;

			base.end ();
		}

		void Instance_OnUserLeftRoom (string roomId, string userName)
		{
			//Check if not in battle result
			if (BattleController.Instance)
			{
				if (BattleController.Instance.battle!=null)
				{
					// The dialog appears only while no win, loss or enemy-left result is recorded.
					if ( BattleController.Instance.battle.pvpResult != BattleInfoBase.PvPResult.PlayerLost && 
					    BattleController.Instance.battle.pvpResult != BattleInfoBase.PvPResult.PlayerWon && 
					    BattleController.Instance.battle.pvpResult != BattleInfoBase.PvPResult.EnemyLeftTheMatch)
					{
						var matchMakingConnectionLost = PanelManager.findAllDialogs("popUpPvPLost") as UIPanelMatchmakingConnectionLost ;
						if ( matchMakingConnectionLost != null)
						{
							PanelManager.showAllDialogs("popUpPvPLost");
							// Removing the handler before adding it keeps a single subscription
							// when several users leave.
							matchMakingConnectionLost.OnPanelResult-=OnPanelResult;
							matchMakingConnectionLost.OnPanelResult+=OnPanelResult;
						}
					}
				}
			}
		}

		void OnPanelResult(DialogResult result)
		{
			switch(result)
			{
				case DialogResult.Ok:
				{
					// Ok leaves the node running, so all of its subscriptions stay in place.
					SyncVia ("OnSessionResumed");
				}
				break;
				
				case DialogResult.Cancel:
				{
					end ();
					SyncVia ("OnSessionDestroyed");
				}
				break;
			}

		}
	}
}
