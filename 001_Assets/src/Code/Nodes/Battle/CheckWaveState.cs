/*
 * Branches on the state of the current wave by counting living, occupied slots per side. Friendly
 * losses are checked first, so if both sides are empty the wave counts as lost rather than won.
 */
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnWaveWon", AnchorType.Event), FlowgraphOutput("OnWaveLost", AnchorType.Event), FlowgraphOutput("OnWaveRunning", AnchorType.Event)]
	public class CheckWaveState : Node
	{
    	public void Sync()
    	{
			BattleSlots friendlySlotsAlive = BattleController.Instance.AllSlots.AllNotEmpty().WithRelation(Relation.FRIENDLY).Alive();
			if(friendlySlotsAlive.Count == 0)
			{
    			SyncVia("OnWaveLost");
			}
			else 
			{
				BattleSlots hostileSlotsAlive = BattleController.Instance.AllSlots.AllNotEmpty().WithRelation(Relation.HOSTILE).Alive();
				if(hostileSlotsAlive.Count == 0)
				{
					SyncVia("OnWaveWon");
				}
				else 
				{
					SyncVia("OnWaveRunning");
				}
			}
    	}
	}
}
