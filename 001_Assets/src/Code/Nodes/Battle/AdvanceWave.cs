
/*
 * Moves the battle on to its next wave, outputs the new index and fires Sync. If the last wave is
 * reached it fires OnCompleted instead.
 */
namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default), FlowgraphOutput("OnCompleted", AnchorType.Default), FlowgraphOutput("waveIndex", AnchorType.Integer)]
	public class AdvanceWave : Node
	{
    	public void Sync()
    	{
			// For example, with 3 waves index 2 is the last, so OnCompleted fires instead of
			// incrementing.
			if(BattleController.Instance.currentWave >= BattleController.Instance.battle.weavesCount - 1)
			{
				SyncVia("OnCompleted");
			}
			else 
			{
				BattleController.Instance.currentWave++;
				setValue("waveIndex", BattleController.Instance.currentWave);
				SyncVia("Sync");
			}
    	}
	}
}
