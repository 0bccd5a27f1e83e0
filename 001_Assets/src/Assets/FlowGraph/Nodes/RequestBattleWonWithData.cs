/*
 * Reports a won battle like the plain won node and also exposes the server's battle result on the
 * Result output. start plays the victory sound, pauses music and sends only a battle-finished
 * notice with the slot snapshot. The reply callback ends the node, stores the result on the
 * battle, sets Result and fires OnFinished.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("Result", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class RequestBattleWonWithData : Node
    {

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "battle_won");
            SoundManager.sharedManager.music.pause();
            Saga.Database.Entities.NotifyBattleData data = createNotifyData();
            ALTEVEL.UnifiedRequest request = ALTEVEL.UnifiedRequest.Instance;
            // No reward claim or quest completion is queued here, whatever the quest state.
            request.AppendRequest(ALTEVEL.RequestMode.NotifyBattleFinished);
            request.AppendInputField(ALTEVEL.InputParam.NotifyBattleData, data);

            request.Send((ALTEVEL.UnifiedRequest.Output outputData) =>
            {
                if (isRunning)
                {
                    end();
                    if (BattleController.Instance && BattleController.Instance.battle != null)
                    {
                        BattleController.Instance.battle.LastNotifyBattleResult = outputData.NotifyBattle;
                    }
                    // Result carries the NotifyBattle value from the reply, so downstream nodes
                    // can read it without going through BattleController.
                    setValue("Result", outputData.NotifyBattle);
                    SyncVia("OnFinished");
                }
            });
        }

        /// <summary>
        /// Builds the report from each slot's HP, effects, kills, experience and alive flag,
        /// wrapped with quest, floor, gem, experience and item totals.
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
                    // Effects are chosen when the effect's own type is Persistent rather than by
                    // the action type, and kept only when the action is a PersistentAction.
                    if (eff.effectType == Saga.Common.ActionType.Persistent)
                    {
                        persistent = eff.action as Saga.Database.Entities.PersistentAction;
                        if (persistent != null)
                        {
                            eventsArray.Add(persistent);
                        }
                    }
                }

				// Every slot gets the full battle experience, whether it is alive or dead.
				arrData.Add(new Saga.Database.Entities.NotifyBattleUnitData(slot.Entity.UnitID, slot.Slot, charStats, eventsArray, slot.kills, BattleController.Instance.battle.Experience, slot.Alive));
            }
            // The gem argument here is GemsGained alone, without GemsBought.
            return new Saga.Database.Entities.NotifyBattleData(PlayerInfo.sharedInstance.playerId, BattleController.Instance.battle.MainQuestId, BattleController.Instance.battle.SubQuestId,
                BattleController.Instance.battle.Floor, 0, BattleController.Instance.battle.GemsGained,
                BattleController.Instance.battle.Experience, arrData) { ItemsGained = BattleController.Instance.battle.ItemsGained.ToItemRefList(), ItemsUsed = BattleController.Instance.battle.ItemsUsed};
        }
    }

}
