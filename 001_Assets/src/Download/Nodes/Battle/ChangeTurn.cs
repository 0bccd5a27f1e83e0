/*
 * Sets the battle turn to the configured relation, fires Sync, then fires OnFriendly if friendly
 * and OnHostile for any other relation.
 */
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default), FlowgraphOutput("OnFriendly", AnchorType.Event), FlowgraphOutput("OnHostile", AnchorType.Event)]
	public class ChangeTurn : Node
	{
		public Relation relation;
    	public void Sync()
    	{
			BattleController.Instance.Turn = relation;
			SyncVia("Sync");
			if(BattleController.Instance.Turn == Relation.FRIENDLY)
				SyncVia("OnFriendly");
			else
				SyncVia("OnHostile");
    	}
	}
}
