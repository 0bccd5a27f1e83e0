/*
 * Broadcasts battle lifecycle events through the battle handler: battle ended, battle started,
 * turn changed and turn ended. Each node makes a single call and then fires Sync.
 */
using UnityEngine;
using Saga.Common;
using Saga.Database;
using flowgraph;

namespace flowgraph.nodes.saga.battle.events
{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class SendBattleEnded : Node
	{
		/// <summary>
		/// Set in the graph and passed unchanged to callBattleEnded.
		/// </summary>
		public Relation winner;
		
		public SendBattleEnded() : base() { }
		
		public void Sync()
		{
			BattleHandler.Instance.callBattleEnded(winner);
			SyncVia("Sync");
		}
	}
	
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class SendBattleStarted : Node
	{
		public Relation relation;
		
		public SendBattleStarted() : base() {  }
		
		public void Sync()
		{
			BattleHandler.Instance.callBattleStarted(relation);
			SyncVia("Sync");
		}
	}
	
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class SendTurnChanged : Node
	{
		public Relation relation;
		
		public SendTurnChanged() : base() { }
		
		public void Sync()
		{
			BattleHandler.Instance.callTurnChanged(relation);
			SyncVia("Sync");

		}		
	}
	
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class SendTurnEnded : Node
	{
		public SendTurnEnded() : base() { }
		
		public void Sync()
		{
			// The turn value is read from the battle controller when the node fires; it is not
			// configured on the node.
			BattleHandler.Instance.callTurnEnded(BattleController.Instance.Turn);
			SyncVia("Sync");

		}
	}
	
	
}
