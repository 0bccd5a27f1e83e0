/*
 * Revives every player-side battle slot on start, then counts down one second in update before
 * ending and firing OnFinished.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class RequestBattleRevive : Node
    {

        private float ddt = 1.0f;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            // The first pass resets each slot's death state, stats, effects and cooldown. It then
            // reinitializes the slot from the balance asset, marks it alive and spawns a resurrect
            // trail.
            BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Saga.Common.Relation.Player);

            foreach (BattleSlotBase slot in slots)
            {
                slot.Entity.IsAlive = true;
                slot.statsRel = BattleStats.zero;
                slot.Entity.Stats.removeStat(Saga.Common.SkillStats.HP);
                slot.effects.Clear();
                slot.Alive = true;
                slot.setActualCooldown(0);
                slot.resetLocalEffects();
                slot.Initialize(slot.Entity, BalanceAsset.Instance);
                slot.setAlive();

                BattleController.Instance.SpawnTrail(slot, "item-resurrect");
            }

            // Perks, equipment and global effects take the whole slot set, so they run in a second
            // pass once every slot has been reset and revived.
            foreach (BattleSlotBase slot in slots)
            {
                slot.inintializePerksAndEquippment(slots);

                slot.applyGlobalEffects(slots, BattleController.Instance.battle.PersistentPlayerActions);
            }
            base.start();
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
				// ddt starts at 1.0 and drops by each frame's dt; at about 0.0167 per frame, the
				// countdown ends after roughly 60 updates.
				ddt -= dt;
                if (ddt <= 0.0f)
                {
                    end();
                    SyncVia("OnFinished");
                }
            }
        }
    }

}
