/*
 * Reports the squad's unit state after temple purchases, together with how many coins and gems
 * were spent. CreateNotifyBattleUnitDataList turns computed battle slots into the payload
 * SceneTemple sends on leaving; New instead builds it from stored unit info and starts the request
 * itself.
 */
using System;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using SimpleJSON;
using Saga.Common;
using ALTEVEL;

/// <summary>
/// This request sends the squad's unit stats after temple effects were applied
/// </summary>
public class RequestTempleUpdateUnitStats : SagaRequest
{
    protected SafeString playerId = string.Empty;
    protected int spentCoins;
    protected int spentGems;
    protected NotifyBattleUnitDataList unitsDataList;

    /// <summary>
    /// For each battle slot it builds one entry with unit id, slot, current HP, kills, experience,
    /// alive flag and the slot's persistent actions.
    /// </summary>
    public static NotifyBattleUnitDataList CreateNotifyBattleUnitDataList(BattleSlots units)
    {
        var list = new NotifyBattleUnitDataList();
        foreach (BattleSlotBase bsb in units)
        {
            PersistentStatList entityStats = new PersistentStatList();     
            // Only current HP is carried as a stat here, taken from the slot's computed stats.
            entityStats.setStatValue(SkillStats.CurrentHP, bsb.statsRel.HP);

            Utils.printFormat("CreateNotifyBattleUnitDataList[{0}] bsb.effects {1} , entity.actions {2} ",bsb.Entity.CharacterID,bsb.effects.Count, bsb.Entity.Actions.Count);

            var actions = new PersistentActionList();

            foreach (Effect effect in bsb.effects)
            {
                
                // Only persistent effects are kept, and Destroy-type actions are excluded; actions
                // that are not PersistentAction are dropped silently.
                if (effect.effectType == ActionType.Persistent && effect.action.Type != SkillTypes.Destroy)
                {
                    // The cast returns the same object, so the icon, title and description set
                    // below are written onto the effect's own action.
                    PersistentAction act = effect.action as PersistentAction;
                    if (act != null)
                    {
                        act.setSmallIcon(effect.action.getSmallIcon());
                        act.PersistentTitleId = effect.action.getTitleId();
                        act.PersistentDescriptionId = effect.action.getDescriptionId();
                        
                        Utils.printFormat("action [{0}]",act.ToJSON);
                        
                        actions.Add(act);
                        
                    }
                }
                
            }
       list.Add(new NotifyBattleUnitData(bsb.Entity.UnitID,bsb.Slot,entityStats, actions,bsb.kills,bsb.exp,bsb.Alive));
        }

        return list;
    }

    public static RequestTempleUpdateUnitStats New(string pid, UnitInfoList units,  int spentCoins, int spentGems ,  RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        RequestTempleUpdateUnitStats result = new RequestTempleUpdateUnitStats();
        result.playerId = pid;
        result.spentCoins = spentCoins;
        result.spentGems = spentGems;
        result.unitsDataList = new NotifyBattleUnitDataList();
        // Here each unit keeps its full stored stats and actions, gets an empty kill list and zero
        // experience.
        foreach (UnitInfo u in units) result.unitsDataList.Add(new NotifyBattleUnitData(u.UnitID, u.Slot, u.Stats, u.Actions, new KillDataList(), 0, u.IsAlive));
        if (started != null)
            result.OnRequestStarted += started;
        if (finished != null)
            result.OnRequestFinished += finished;
        result.start();
        return result;
    }

    /// <summary>
    /// Counts go out as strings under spentCoins and spentGems, and the unit list is embedded as
    /// JSON under unitsData.
    /// </summary>
    public override void send()
    {
        var json = new JSONClass();
        json.Add("pid", playerId.ToString());
        json.Add("unitsData", unitsDataList.ToJSON);
        json.Add("spentCoins", spentCoins.ToString());
        json.Add("spentGems", spentGems.ToString());
        Utils.print(" RequestTempleUpdateUnitStats : " + json.ToString());
        RunJavaCode("requestTempleUpdateUnitStats", json, this);
    }
}
