/*
 * Flips the battle turn between friendly and hostile, fires Sync, then fires OnFriendly or
 * OnHostile for the new turn. Any turn other than friendly becomes friendly.
 */
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphNode("Advance turn"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default), FlowgraphOutput("OnFriendly", AnchorType.Event), FlowgraphOutput("OnHostile", AnchorType.Event)]
	public class AdvanceTurn : Node
	{
    	public void Sync()
    	{
			BattleController.Instance.Turn = (BattleController.Instance.Turn == Relation.FRIENDLY) ? Relation.HOSTILE : Relation.FRIENDLY;
			SyncVia("Sync");
			if(BattleController.Instance.Turn == Relation.FRIENDLY)
				SyncVia("OnFriendly");
			else
				SyncVia("OnHostile");
    	}
	}
}
