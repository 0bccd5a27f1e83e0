/*
 * Reports a lost battle to the server. Sync calls start, which plays the defeat sound, pauses
 * music and builds a snapshot of the player's slots with createNotifyData. It then queues a
 * battle-finished notice, plus either a quest completion or a quest leave, on the shared
 * UnifiedRequest. The reply callback ends the node, stores the server's battle result on the
 * current battle if there is one, and fires OnFinished.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [Serializable]
    public class RequestBattleLost : Node
    {

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "battle_lost");
            SoundManager.sharedManager.music.pause();
            Saga.Database.Entities.NotifyBattleData data = createNotifyData();
            ALTEVEL.UnifiedRequest request = ALTEVEL.UnifiedRequest.Instance;
            request.AppendRequest(ALTEVEL.RequestMode.NotifyBattleFinished);
			// A boss kill still completes the quest even though the battle is reported as lost;
			// with no battle or no boss kill, the player leaves the quest instead.
			if(BattleController.Instance != null && BattleController.Instance.battle != null && BattleController.Instance.battle.bossKilled) {
				request.AppendRequest(ALTEVEL.RequestMode.CompleteQuest);
			} else {
				request.AppendRequest(ALTEVEL.RequestMode.LeaveQuest);
			}
            request.AppendInputField(ALTEVEL.InputParam.PlayerID, BattleController.Instance.battle.PlayerId);
            request.AppendInputField(ALTEVEL.InputParam.QuestID, BattleController.Instance.battle.MainQuestId);
            request.AppendInputField(ALTEVEL.InputParam.NotifyBattleData, data);

            // The callback acts only while the node is still running, and it calls end before
            // storing the result and firing OnFinished.
            request.Send((ALTEVEL.UnifiedRequest.Output outputData) =>
            {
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

            // base.start runs after the request has been sent, while the won nodes start the base
            // first.
            base.start();
        }

        /// <summary>
        /// Builds the loss report with one entry per player-side slot: its current HP, its
        /// persistent or equip effects, its kill count, zero experience and its alive flag. These
        /// are wrapped with quest, floor and gem totals, and Result is set to Lost.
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
					if(eff.action.Type == Saga.Common.SkillTypes.Persistent || eff.action.Type == Saga.Common.SkillTypes.Equip) {
						Saga.Database.Entities.PersistentAction persistent = new Saga.Database.Entities.PersistentAction();
						// Each qualifying effect is rebuilt as a new PersistentAction from the
						// action's JSON and stamped with the effect's start as AppliedOn.
						persistent.Parse(eff.action.ToJSON);
						persistent.AppliedOn = eff.start;
						eventsArray.Add(persistent);
					}
                }

                arrData.Add(new Saga.Database.Entities.NotifyBattleUnitData(slot.Entity.UnitID, slot.Slot, charStats, eventsArray, slot.kills, 0, slot.Alive));
            }
            // The gem total adds bought and gained gems, so 3 bought and 2 gained give 5; the
            // experience argument is 0.0f for a loss.
            return new Saga.Database.Entities.NotifyBattleData(PlayerInfo.sharedInstance.playerId, BattleController.Instance.battle.MainQuestId, BattleController.Instance.battle.SubQuestId,
                BattleController.Instance.battle.Floor, 0, BattleController.Instance.battle.GemsBought + BattleController.Instance.battle.GemsGained,
                0.0f, arrData) { ItemsUsed = BattleController.Instance.battle.ItemsUsed, Result = Saga.Database.Entities.NotifyBattleData.BattleResult.Lost};
        }
    }

}
