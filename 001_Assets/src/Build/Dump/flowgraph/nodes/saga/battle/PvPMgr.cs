/*
 * Flowgraph node that, while running, listens to AppWarpConnection room and chat events. start
 * subscribes three handlers and end removes the same three, so each start needs a matching end, or
 * the handlers pile up on the connection. Of the handlers, only the user-left one acts: it shows
 * the popUpPvPLost dialog.
 */
using Saga;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnEnemyMoved", AnchorType.Other)]
	[FlowgraphOutput("OnEnemySelected", AnchorType.Other)]
	[FlowgraphOutput("OnUnitDeselected", AnchorType.Other)]
	[FlowgraphOutput("OnSkipMove", AnchorType.Other)]
	public class PvPMgr : Node
	{
		public PvPMgr()
		{
		}

		public void Sync()
		{
			start ();
		}

		public override void start()
		{
			base.start ();
			AppWarpConnection.Instance.OnUserJoinedRoom += Instance_OnUserJoinedRoom;
			AppWarpConnection.Instance.OnUserLeftRoom += Instance_OnUserLeftRoom;
			AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
		}

		/// <summary>
		/// The handlers are detached before base.end runs. This uses the same Instance as start, so
		/// it must still exist when the node ends.
		/// </summary>
		public override void end()
		{
			AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
			AppWarpConnection.Instance.OnUserLeftRoom -= Instance_OnUserLeftRoom;
			AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;
			base.end ();
		}

		void Instance_OnChatReceiver (string message, string sender)
		{
		}

		/// <summary>
		/// Fires for any user leaving the room; the room id and user name are not checked.
		/// </summary>
		void Instance_OnUserLeftRoom (string roomId, string userName)
		{
			PanelManager.showAllDialogs("popUpPvPLost");
		}

		void Instance_OnUserJoinedRoom (string roomId, string userName)
		{ 
		}
	}
}
