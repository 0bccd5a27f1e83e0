/*
 * Branches on the battle outcome by counting living, occupied slots on each side: lost when no
 * friendly is alive, won when no hostile is, and otherwise running. Friendlies are checked first,
 * so if both sides are wiped out the battle counts as lost.
 */
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnBattleLost", AnchorType.Event), FlowgraphOutput("OnBattleWon", AnchorType.Event), FlowgraphOutput("OnBattleRunning", AnchorType.Event)]
	public class CheckBattleState : Node
	{
    	public void Sync()
    	{
			BattleSlots friendlySlotsAlive = BattleController.Instance.AllSlots.AllNotEmpty().WithRelation(Relation.FRIENDLY).Alive();
			if(friendlySlotsAlive.Count == 0)
			{
				SyncVia("OnBattleLost");
			}
			else 
			{
				BattleSlots hostileSlotsAlive = BattleController.Instance.AllSlots.AllNotEmpty().WithRelation(Relation.HOSTILE).Alive();
				if(hostileSlotsAlive.Count == 0)
				{
					SyncVia("OnBattleWon");
				}
				else 
				{
					SyncVia("OnBattleRunning");
				}
			}
    	}
	}
}
