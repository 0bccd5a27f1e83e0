/*
 * Describes the battle report sent to the server. NotifyBattleData holds the player, quest,
 * encounter and floor ids, the gems, experience and items gained and used, one record per unit,
 * and the result. Each NotifyBattleUnitData carries a unit's slot, stats, actions, kills,
 * experience and alive flag. KillDataList merges repeated kills of the same target and relation
 * into one counted entry. The Db attributes give the short key under which each property is
 * stored.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using System.ComponentModel;
using UnityEngine;


namespace Saga.Database.Entities
{
[TypeConverter(typeof(JSONClassConverter<NotifyBattleData>))]
public class NotifyBattleData : DbBase
{
    /// <summary>
    /// Result is set to Won or Lost by the notify request that sends the data.
    /// </summary>
    public enum BattleResult
    {
        Won,
        Lost,
        Match
    }

    /// <summary>
    /// Starts with empty unit and item lists. Ids, numbers and Result stay at their defaults.
    /// </summary>
    public NotifyBattleData()
    {
        Units = new NotifyBattleUnitDataList();
        ItemsGained = new ItemRefList();
        ItemsUsed = new ItemRefList();
    }

    /// <summary>
    /// Uses the given unit list as it is and starts both item lists empty. Result stays Won, the
    /// enum's first value, until a notify request sets it.
    /// </summary>
    public NotifyBattleData(string pid, string qid, string subqId, int floor, int coins, int gems, float experience, NotifyBattleUnitDataList units)
    {
        ItemsGained = new ItemRefList();
        ItemsUsed = new ItemRefList();

        PlayerId = pid;
        QuestId = qid;
        // The sub-quest id is kept as EncounterId and stored under the "subqId" key.
        EncounterId = subqId;
        FloorIndex = floor;
        Units = units;
        Gems = gems;
        Experience = experience;
    }

    [Db("pid")]
    public string PlayerId { get; set; }

    [Db("qid")]
    public string QuestId { get; set; }

    [Db("subqId")]
    public string EncounterId { get; set; }

    [Db("floor")]
    public int FloorIndex { get; set; }

    [Db("units")]
    public NotifyBattleUnitDataList Units { get; set; }

    [Db("itemsGained")]
    public ItemRefList ItemsGained { get; set; }

    [Db("itemsUsed")]
    public ItemRefList ItemsUsed { get; set; }

    [Db("gems")]
    public int Gems { get; set; }

    [Db("experience")]
    public float Experience { get; set; }

    [Db("res")]
    public BattleResult Result { get; set; }
}


[TypeConverter(typeof(JSONClassConverter<NotifyBattleUnitData>))]
public class NotifyBattleUnitData : DbBase
{
    /// <summary>
    /// Starts with empty lists and IsAlive true.
    /// </summary>
    public NotifyBattleUnitData()
    {

        Stats = new PersistentStatList();
        Actions = new PersistentActionList();
        Kills = new KillDataList();
        IsAlive = true;
    }

    /// <summary>
    /// Null lists are replaced with empty ones, so a record built here never holds a null list.
    /// </summary>
    public NotifyBattleUnitData(string uid, Slots sl, PersistentStatList stats, PersistentActionList actions, KillDataList kills, float experience, bool isAlive)
    {
        UnitID = uid;
        Slot = sl;
        Stats = (stats != null) ? stats : new PersistentStatList();
        Actions = (actions != null) ? actions : new PersistentActionList();
        Kills = (kills != null)? kills : new KillDataList();
        Experience = experience;
        IsAlive = isAlive;
    }
    
    [Db("s")]
    public Slots Slot { get; set; }

    [Db("uid")]
    public string UnitID { get; set; }

    [Db("stats")]
    public PersistentStatList Stats { get; set; }

    [Db("actions")]
    public PersistentActionList Actions { get; set; }

    [Db("kills")]
    public KillDataList Kills { get; set; }
    
    [Db("exp")]
    public float Experience { get; set; }

    [Db("alive")]
    public bool IsAlive { get; set; }

}


[TypeConverter(typeof(JSONTableConverter<NotifyBattleUnitDataList, NotifyBattleUnitData>))]
public class NotifyBattleUnitDataList : DbTable<NotifyBattleUnitData>
{
}

}

[TypeConverter(typeof(JSONClassConverter<KillData>))]
public class KillData : DbBase
{
    public KillData()
    {
    }

    /// <summary>
    /// Level and Elitness stay 0 here; addOrIncreaseDataCount fills them in for new entries.
    /// </summary>
    public KillData(string targetId, Fractions fraction, Relation relation, int targetCount)
    {
        TargetActorID = targetId;
        TargetFraction = fraction;
        TargetRelation = relation;
        Count = targetCount;
    }
    
    [Db("tId")]
    public string TargetActorID { get; set; }

    [Db("f")]
    public Fractions TargetFraction { get; set; }

    [Db("r")]
    public Relation TargetRelation { get; set; }

    [Db("c")]
    public int Count { get; set; }

    [Db("l")]
    public int Level { get; set; }

    [Db("e")]
    public int Elitness { get; set; }

}


[TypeConverter(typeof(JSONTableConverter<KillDataList, KillData>))]
public class KillDataList : DbTable<KillData>
{
    public KillDataList()
    {
    }

    /// <summary>
    /// A linear search that returns the first entry with the same id and relation, ignoring
    /// fraction. It returns null when there is no match.
    /// </summary>
    public KillData findData(string targetId, Relation relation)
    {
        foreach (KillData data in this)
        {
            if (data.TargetActorID == targetId && data.TargetRelation == relation)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// A new id and relation pair adds an entry with the given count, level and elitness. A repeat
    /// only adds to Count and keeps the first entry's level, elitness and fraction. For example,
    /// adding ("a", Enemy, 1) and then ("a", Enemy, 2) leaves one entry with Count 3, while ("a",
    /// Ally, 1) creates a second entry.
    /// </summary>
    public KillData addOrIncreaseDataCount(string targetId, Fractions fraction, Relation relation, int targetCount, int level, int elitness)
    {
        KillData data = findData(targetId, relation);
        if (data == null)
        {
            data = new KillData(targetId, fraction, relation, targetCount);
            data.Level = level;
            data.Elitness = elitness;
            Add(data);
        }
        else
        {
            data.Count += targetCount;
        }

        return data;
    }
}
