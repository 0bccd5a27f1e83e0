/*
 * Describes one unit as a DbBase record. It holds identity, class and race enums, stats,
 * experience values, sounds, and tables of skills, perks, equipment, persistent stats, actions and
 * rewards, each tied to a JSON key by its Db attribute. The constructor creates every table and
 * sets Level 1, IsAlive true and HealthMultiplier 1. After parsing, OnParseFinished copies
 * Experience into Experience0, which has no Db key, so later gains can be measured against it. The
 * lookup helpers search the skill and equipment tables by slot.
 */
using SimpleJSON;
using System.ComponentModel;

using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

[TypeConverter(typeof(JSONClassConverter<UnitInfo>))]
public class UnitInfo : Saga.Database.DbBase {
    public UnitInfo()
        : base()
    {
        Perks = new SkillInfoList();
        Skills = new SkillInfoList();
        EquippedItems = new EquippmentInfoList();
        Stats = new PersistentStatList();
        Actions = new PersistentActionList();
        Rewards = new InventoryItemInfoList();

        Level = 1;
        IsAlive = true;
        HealthMultiplier = 1f;
    }

    [Db("name")]
    public string Name { get; set; }

    [Db("description")]
    public string Description { get; set; }

    [Db("class")]
    public Classes Class { get; set; }

    [Db("relation")]
    public Relation Relation { get; set; }

    [Db("fract")]
    public Fractions Fraction { get; set; }

    [Db("race")]
    public Races Race { get; set; }

    [Db("slot")]
    public Slots Slot { get; set; }

    [Db("skin")]
    public string Skin { get; set; }

    [Db("tier")]
    public Tier Tier { get; set; }

    [Db("hp")]
    public float Health { get; set; }

    [Db("hp_mult")]
    public float HealthMultiplier { get; set; }

    [Db("cAHp")]
    public float ActualHealth { get; set; }

    [Db("exp")]
    public int Experience { get; set; }

    /// <summary>
    /// Has no Db key; it stays 0 until OnParseFinished copies the parsed Experience into it.
    /// </summary>
    public int Experience0;

    [Db("exp0")]
    public int ExperienceStart { get; set; }

    [Db("exp1")]
    public int ExperienceEnd { get; set; }

    [Db("experience")]
    public int ExperienceToKill { get; set; }

    [Db("lvl")]
    public int Level { get; set; }

    [Db("bch")]
    public float BlockChance { get; set; }

    [Db("eres")]
    public float ElementalResistance { get; set; }

    [Db("ech")]
    public float EvadeChance { get; set; }

    [Db("cch")]
    public float CritChance { get; set; }

    [Db("cchm")]
    public float CritMultiplier { get; set; }

    [Db("dch")]
    public float DropChance { get; set; }

    [Db("pres")]
    public float PhysicalResistance { get; set; }

    [Db("dex")]
    public float Dexterity { get; set; }

    [Db("ela")]
    public float ElementalArmor { get; set; }

    [Db("int")]
    public float Intelligence { get; set; }

    [Db("pha")]
    public float PhysicalArmor { get; set; }

    [Db("str")]
    public float Strength { get; set; }

    [Db("vit")]
    public float Vitality { get; set; }

    [Db("sndd")]
    public string SoundDie { get; set; }
    
    [Db("sndh")]
    public string SoundHit { get; set; }

    [Db("perks")]
    public SkillInfoList Perks { get; set; }

    [Db("skills")]
    public SkillInfoList Skills { get; set; }

    [Db("cid")]
    public string CharacterID { get; set; }

    [Db("uid")]
    public string UnitID { get; set; }

    [Db("alive")]
    public bool IsAlive { get; set; }

    [Db("eq_items")]
    public EquippmentInfoList EquippedItems { get; set; }

    [Db("stats")]
    public PersistentStatList Stats { get; set; }
    [Db("actions")]
    public PersistentActionList Actions { get; set; }

    [Db("rew")]
    public InventoryItemInfoList Rewards { get; set; }

    /// <summary>
    /// Returns the first skill whose Slot matches. If none matches, it returns the last skill in
    /// the table, and null only when the table is empty. For example, with skills in slots A and B,
    /// a request for C returns the B skill.
    /// </summary>
    public SkillInfo getSkillAtSlot(Slots slot)
    {
        SkillInfo res = null;
        foreach (SkillInfo info in this.Skills)
        {
            res = info;
            if (info.Slot == slot) return info;
        }
        return res;
    }

    /// <summary>
    /// Looks up the skill that matches the unit's own Slot, with the same fallback to the last
    /// skill.
    /// </summary>
    public SkillInfo Skill { get { return getSkillAtSlot(this.Slot); } }

    public EquippmentInfo getEquippedItem(EquippmentSlot slot)
    {
        // Returns the first entry for the slot that is also equipped; entries for that slot that
        // are not equipped are skipped, giving null.
        foreach (EquippmentInfo info in this.EquippedItems)
        {
            if (info.Slot == slot && info.IsEquipped )
            {
                return info;
            }
        }

        return null;
    }

    public EquippmentType getEquippmentType(EquippmentSlot slot)
    {
        // Unlike getEquippedItem, this ignores IsEquipped and takes the first entry for the slot.
        // It returns None only when no entry has that slot.
        foreach (EquippmentInfo info in this.EquippedItems)
        {
            if (info.Slot == slot)
            {
                return info.equippmentType;
            }
        }
        return EquippmentType.None;
    }

    public override void OnParseFinished(JSONClass jc)
    {
        base.OnParseFinished(jc);

        // Runs after the base parse, so the snapshot holds the stored value; if Experience is 120
        // when parsed and 150 later, the difference is 30.
        Experience0 = Experience;
        
    }
}
