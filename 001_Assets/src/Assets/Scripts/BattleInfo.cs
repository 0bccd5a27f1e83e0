/*
 * Holds the client-side state of one battle: player and enemy units and items, the wave,
 * persistent player actions, reward multipliers and the two PvP player entries. The constructor
 * starts every list empty and every multiplier at 1. applyPlayerActions turns special coin and XP
 * actions into multiplier changes and applies all other actions to battle slots. addExperience and
 * addGems read the multipliers at the moment they are called, so bonuses count only for gains
 * added after applyPlayerActions has run.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using System;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

[TypeConverter(typeof(JSONClassConverter<BattleInfo>))]
public class BattleInfo : BattleInfoBase
{
    /// <summary>
    /// Holds a reply of the type returned by the notify-battle requests, which carries per-unit
    /// leveling info.
    /// </summary>
    public RequestNotifyBattleResult LastNotifyBattleResult;
    /// <summary>
    /// The lookups below only search this array when it has exactly two entries.
    /// </summary>
    public PlayerData[] pvpData;

    public BattleInfo()
    {
		
        PlayerUnits = new UnitInfoList();
        PlayerItems = new InventoryItemInfoList();

        EnemyUnits = new UnitInfoList();
        EnemyItems = new InventoryItemInfoList();

        WaveInfo = new WaveInfo();
        PersistentPlayerActions = new PersistentActionList();

        ItemsGained = new InventoryItemInfoList();
        ItemsUsed = new ItemRefList();

        // Multipliers start at 1 so gains pass through unchanged until player actions adjust them.
        PlayerExperienceMult = 1;
        UnitExperienceMult = 1;
        CoinsMult = 1;
        GemsMult = 1;

        // Empty strings rather than null, because getCurrentPlayerData calls PlayerId.ToString(),
        // which would throw on null.
        PlayerId = String.Empty;
        MainQuestId = String.Empty;
        SubQuestId = String.Empty;
        mode = BattleMode.PvE;
	
    }
    
    /// <summary>
    /// Checks entry 0 before entry 1, so a name held by both returns entry 0. Returns null when
    /// pvpData is null, when it does not have exactly two entries, or when neither name matches.
    /// </summary>
    public PlayerData getDataForUserName(string username)
    {
        if (pvpData != null && pvpData.Length == 2)
        {
            if (pvpData[0].userName == username)
            {
                return pvpData[0];
            }
            else if (pvpData[1].userName == username)
            {
                return pvpData[1];
            }

        }

        return null;
    }

    /// <summary>
    /// Works like getDataForUserName but matches each entry's playerId against this battle's
    /// PlayerId. It returns null under the same conditions.
    /// </summary>
    public PlayerData getCurrentPlayerData()
    {
        if (pvpData != null && pvpData.Length == 2)
        {
            if (pvpData[0].playerId == this.PlayerId.ToString())
            {
                return pvpData[0];
            }
            else if (pvpData[1].playerId == this.PlayerId.ToString())
            {
                return pvpData[1];
            }

        }

        return null;
    }

    /// <summary>
    /// A Special-target action with CoinDrop or XpGain moves CoinsMult or PlayerExperienceMult by
    /// its rounded fixed power, floored at 0. For example, CoinsMult 1 with a Decrease of power 2.6
    /// gives 1 - 3 = -2, which is clamped to 0. Special actions with any other stat are ignored.
    /// The method returns the largest value that applyActionForTargets returned, or 0 when no
    /// action reached a slot.
    /// </summary>
    public float applyPlayerActions(BattleSlots playerSlots)
    {
        float resultTime = 0;
        foreach (PersistentAction action in PersistentPlayerActions)
        {
            if (action.Target == SkillTargets.Special)
            {
                if (action.Stats == SkillStats.CoinDrop)
                {
                    if (action.Effect == SkillEffects.Decrease)
                    {
                        CoinsMult = Mathf.Max(0, CoinsMult - Mathf.RoundToInt(action.Power.fixedValue));
                    }
                    else if (action.Effect == SkillEffects.Increase)
                    {
                        CoinsMult = Mathf.Max(0, CoinsMult + Mathf.RoundToInt(action.Power.fixedValue));
                    }
                }
                else if (action.Stats == SkillStats.XpGain)
                {
                    if (action.Effect == SkillEffects.Decrease)
                    {
                        PlayerExperienceMult = Mathf.Max(0, PlayerExperienceMult - Mathf.RoundToInt(action.Power.fixedValue));
                    }
                    else if (action.Effect == SkillEffects.Increase)
                    {
                        PlayerExperienceMult = Mathf.Max(0, PlayerExperienceMult + Mathf.RoundToInt(action.Power.fixedValue));
                    }
                }
            }
            else
            {
                // Selects the slots this action hits, working from the player's slots with the
                // action's own target and relation.
                BattleSlots targets = playerSlots.WithTarget(action.Target, Relation.Enemy, action.Relation, Fractions.Monster);
                // Keeps the running maximum, so one long action decides the returned value.
                resultTime = Mathf.Max(resultTime, BattleSlotBase.applyActionForTargets(ApplyActionInfo.New(action, null, targets, false, false, playerSlots,null, this.PlayerLevel, Relation.Ally, Fractions.Player)));
            }
        }

        return resultTime;
    }

    public void updateStats(SkillStats lastModifiedStat, BattleStats statsActual, ref BattleStats statsRel)
    {
        if (lastModifiedStat == SkillStats.Hp)
        {
        }
        if (lastModifiedStat == SkillStats.Atk ||
            lastModifiedStat == SkillStats.Matk)
        {
        }
    }

    /// <summary>
    /// Player experience grows by exp × PlayerExperienceMult without rounding, while each player
    /// unit gains the rounded value of exp × UnitExperienceMult. For example, exp 10.4 with
    /// multipliers 2 and 1 adds 20.8 to the player and 10 to each unit.
    /// </summary>
    public void addExperience(float exp)
    {
        // The logged NOW value is computed before the addition, so it shows the total after this
        // call.
        GameConsole.LogFormat("Added experience: BASE: {0} PLAYER-EXP-MULT: {1} UNIT-EXP-MULT: {2} NOW: {3}", exp, this.PlayerExperienceMult, this.UnitExperienceMult, Experience + exp * PlayerExperienceMult);
        this.Experience += exp * PlayerExperienceMult;

        foreach (UnitInfo info in this.PlayerUnits)
        {
            info.Experience += Mathf.RoundToInt(exp*UnitExperienceMult);
        }
    }

    /// <summary>
    /// Adds the argument scaled by GemsMult to GemsGained; for example, 5 with GemsMult 2 adds 10.
    /// applyPlayerActions never changes GemsMult.
    /// </summary>
    public void addGems(int coins)
    {
        this.GemsGained += coins * GemsMult;
    }
}
