/*
 * Reports a won battle to the server. start snapshots the player's slots with createNotifyData and
 * queues a battle-finished notice on the shared UnifiedRequest. When completeQuest is set and a
 * battle exists, reward-claim and quest-completion requests are queued before it. The reply
 * callback ends the node, stores the server's result on the battle and fires OnFinished.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class RequestBattleWon : Node
    {
        /// <summary>
        /// Set in the graph data; when true, the request also claims rewards and completes the
        /// current main quest.
        /// </summary>
        public bool completeQuest = false;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            // base.start runs before the request is built and sent, the reverse of the loss node's
            // order.
            base.start();


            Saga.Database.Entities.NotifyBattleData data = createNotifyData();
            ALTEVEL.UnifiedRequest request = ALTEVEL.UnifiedRequest.Instance;

            // Without completeQuest, only the battle-finished notice and its data are sent, and no
            // QuestID field is added.
            if (completeQuest && BattleController.Instance && BattleController.Instance.battle != null)
            {
                request.AppendRequest(ALTEVEL.RequestMode.ClaimRewards);
                request.AppendRequest(ALTEVEL.RequestMode.CompleteQuest);
                request.AppendInputField(ALTEVEL.InputParam.QuestID, BattleController.Instance.battle.MainQuestId);
            }
            request.AppendRequest(ALTEVEL.RequestMode.NotifyBattleFinished);
            request.AppendInputField(ALTEVEL.InputParam.NotifyBattleData, data);

            request.Send((ALTEVEL.UnifiedRequest.Output outputData) =>
            {
                // The callback acts only while the node is still running; end is called before the
                // result is stored and OnFinished fires.
                if (isRunning)
                {
                    end();
                    if (BattleController.Instance && BattleController.Instance.battle != null)
                    {
                        BattleController.Instance.battle.LastNotifyBattleResult = outputData.NotifyBattle;
                    }
                    SyncVia("OnFinished");
                }
            });
        }

        /// <summary>
        /// Builds the win report from each player-side slot: its HP, its persistent or equip
        /// effects, kills, experience and alive flag. These are wrapped with quest, floor, gem,
        /// experience and item totals for the battle.
        /// </summary>
        private Saga.Database.Entities.NotifyBattleData createNotifyData()
        {
            Saga.Database.Entities.NotifyBattleUnitDataList arrData = new Saga.Database.Entities.NotifyBattleUnitDataList();
            BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Saga.Common.Relation.Player);
            foreach (BattleSlotBase slot in slots)
            {
                Saga.Database.Entities.PersistentStatList charStats = new Saga.Database.Entities.PersistentStatList();
                charStats.setStatValue(Saga.Common.SkillStats.HP, slot.statsRel.HP);

                Saga.Database.Entities.PersistentActionList eventsArray = new Saga.Database.Entities.PersistentActionList();

                foreach (Effect eff in slot.effects)
                {
                    Saga.Database.Entities.PersistentAction persistent;
                    if (eff.action.Type == Saga.Common.SkillTypes.Persistent || eff.action.Type == Saga.Common.SkillTypes.Equip)
                    {
                        // The action itself is added rather than a copy, and effects of the right
                        // type whose action is not a PersistentAction are skipped.
                        persistent = eff.action as Saga.Database.Entities.PersistentAction;
                        if (persistent != null)
                        {
                            eventsArray.Add(persistent);
                        }
                    }
                }

                // Only living slots receive experience: with a battle Experience of 120, a dead
                // slot reports 0 and a living one reports 120.
                arrData.Add(new Saga.Database.Entities.NotifyBattleUnitData(slot.Entity.UnitID, slot.Slot, charStats, eventsArray, slot.kills, slot.Alive ? BattleController.Instance.battle.Experience : 0, slot.Alive));
            }
            return new Saga.Database.Entities.NotifyBattleData(PlayerInfo.sharedInstance.playerId, BattleController.Instance.battle.MainQuestId, BattleController.Instance.battle.SubQuestId,
                BattleController.Instance.battle.Floor, 0, BattleController.Instance.battle.GemsBought + BattleController.Instance.battle.GemsGained, 
                BattleController.Instance.battle.Experience, arrData) { ItemsGained = BattleController.Instance.battle.ItemsGained.ToItemRefList(), ItemsUsed = BattleController.Instance.battle.ItemsUsed};
        }
    }

}
