/*
 * Runs the condition checks listed in conditionsToCheck through the BattleConditionsController on
 * the battle controller's object, one entry per update. Sync starts the node; start caches the
 * controller and resets the index. Each update handles one entry until it passes the end, then
 * ends and fires Sync. Progress is the share of entries done.
 */
using Saga;
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class CheckConditions : Node
	{
		public ActionConditionTrigger[] conditionsToCheck;
		
		BattleSlots characters;
        BattleSlots alive;
        BattleSlots targets;
		
		int targetIndex;
        int targetCount;
		
		BattleConditionsController controller;
		
        public void Sync()
    	{
            start();
    	}
    	
        public override void start()
        {
    		base.start();
			controller = BattleController.Instance.GetComponent<BattleConditionsController>();
			targetIndex = 0;
            // An empty array finishes on the first update and reports no progress.
            targetCount = conditionsToCheck.Length;
        }

        public override void end()
        {
    		base.end();
        }

        public override void update(float dt)
        {
    		base.update(dt);
            if (isRunning)
            {
				if (targetIndex < targetCount)
                {
					// Triggers other than these three still use up an update without doing
					// anything.
					switch(conditionsToCheck[targetIndex])
					{
						case ActionConditionTrigger.SLOT_HEALTH:
							controller.checkOnHealth();
							break;
							
						case ActionConditionTrigger.FRIENDLY:
							controller.checkOnFriendlies();
							break;

						case ActionConditionTrigger.HOSTILE:
							controller.checkOnEnemies();
							break;
					}
					
                	targetIndex++;
                }
                else
                {
                    end();
					SyncVia("Sync");
                }

            }
        }

        public override string Title
        {
            get { return title; }
        }

        public override float GetProgress()
        {
            if (isRunning && targetCount > 0)
            {
                // For example, after 2 of 4 entries the progress is 0.5.
                return Mathf.Clamp01((float)targetIndex / (float)targetCount);
            }
            return float.NegativeInfinity;
        }
	}
}
