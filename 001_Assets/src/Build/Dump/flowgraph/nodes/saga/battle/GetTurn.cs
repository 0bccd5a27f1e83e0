/*
 * Flowgraph node that branches on the controller's current turn: OnFriendly for Relation.Friendly,
 * and OnHostile for any other value.
 */
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphOutput("OnFriendly", AnchorType.Event)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnHostile", AnchorType.Event)]
	public class GetTurn : Node 
	{
		public GetTurn()
		{

		}

		public void Sync()
		{
			if ( BattleController.Instance.Turn == Relation.Friendly)
			{
				SyncVia("OnFriendly");
			}
			else
			{
				SyncVia("OnHostile");
			}
		}
	}
}
