/*
 * On the first update after Sync, logs and decreases the cooldown of every living, occupied slot
 * of the chosen relation, then fires Sync. Charged slots are also marked as able to apply their
 * charge.
 */
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class DecreaseCooldown : Node
	{
		public Relation relation;

    	public void Sync()
    	{
            start();
    	}

        public override void update(float dt)
        {
    		base.update(dt);
            if (isRunning) {
                end();
				GameConsole.Log("Decreasing cooldown for " + relation.ToString());
				BattleSlots slots = BattleController.Instance.AllSlots.AllNotEmpty().Alive().WithRelation(this.relation);
				foreach(BattleSlotBase slot in slots){
					if(slot.IsCharged){
						slot.CanApplyCharge = true;
					}
					slot.decreaseCooldown ();
				}
				SyncVia("Sync");
			}
        }
	}
}
