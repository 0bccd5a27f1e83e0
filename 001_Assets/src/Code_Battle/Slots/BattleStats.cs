/*
 * Keeps a unit's battle numbers as a plain value type: FromUnit reads them from a UnitInfo, add
 * and the + operator pile changes onto them, and get reads one back by the SkillStats id an action
 * names. The Actual properties fold the two shared bonuses into the four main stats.
 * calcDamageReduction turns the DamageReduction total into the share of a hit it stops. Being a
 * struct, each copy changes on its own.
 */
using UnityEngine;
using Saga.Common;

// A unit's numbers in a battle: its base stats, or a change to them (BattleSlotBase.statsRel/statsEffectsRel)
public struct BattleStats
{
    /// <summary>
    /// Every field is zero here, so adding it to other stats leaves them unchanged.
    /// </summary>
    public static readonly BattleStats zero = new BattleStats();

    public float HP;
    public float STR;
    public float DEX;
    public float VIT;
    public float INT;
    public float AllStats;
    public float StatsExceptVIT;
    public float CritChance;
    public float CritMultiplier;
    public float BlockChance;
    public float EvadeChance;
    public float MissChance;
    public float DamageReduction;
    public float PhysicalResistance;
    public float ElementalResistance;
    public float CriticalResistance;
    public float Cooldown;

    /// <summary>
    /// AllStats raises all four main stats and StatsExceptVIT every one but VIT; e.g. STR 10,
    /// AllStats 2, StatsExceptVIT 3 gives ActualSTR 15, and VIT 10 gives ActualVIT 12.
    /// </summary>
    public float ActualSTR { get { return STR + AllStats + StatsExceptVIT; } }
    public float ActualDEX { get { return DEX + AllStats + StatsExceptVIT; } }
    public float ActualVIT { get { return VIT + AllStats; } }
    public float ActualINT { get { return INT + AllStats + StatsExceptVIT; } }

    public static BattleStats FromUnit(UnitInfo unit)
    {
        BattleStats s = new BattleStats();
        // A null unit yields stats with every field zero.
        if (unit == null) return s;
        // A HealthMultiplier of zero or below counts as 1, so Health 200 with multiplier 0 gives
        // HP 200, and with 1.5 gives 300.
        s.HP = unit.Health * (unit.HealthMultiplier > 0 ? unit.HealthMultiplier : 1f);
        s.STR = unit.Strength;
        s.DEX = unit.Dexterity;
        s.VIT = unit.Vitality;
        s.INT = unit.Intelligence;
        s.CritChance = unit.CritChance;
        s.CritMultiplier = unit.CritMultiplier;
        s.BlockChance = unit.BlockChance;
        s.EvadeChance = unit.EvadeChance;
        // Both armors sum into one DamageReduction; MissChance, CriticalResistance, Cooldown and
        // the shared bonuses stay zero.
        s.DamageReduction = unit.PhysicalArmor + unit.ElementalArmor;
        s.PhysicalResistance = unit.PhysicalResistance;
        s.ElementalResistance = unit.ElementalResistance;
        return s;
    }

    // the value of a stat, as actions name it
    public float get(SkillStats stat)
    {
        switch (stat)
        {
            case SkillStats.HP: return HP;
            // ATTACK reads the same value as STR, and ATTACK_SPELL the same as INT, bonuses
            // included.
            case SkillStats.STR: case SkillStats.ATTACK: return ActualSTR;
            case SkillStats.DEX: return ActualDEX;
            case SkillStats.VIT: return ActualVIT;
            case SkillStats.INT: case SkillStats.ATTACK_SPELL: return ActualINT;
            case SkillStats.CritChance: return CritChance;
            case SkillStats.CritChanceMultiplier: return CritMultiplier;
            case SkillStats.BlockChance: return BlockChance;
            case SkillStats.EvadeChance: return EvadeChance;
            case SkillStats.MissChance: return MissChance;
            case SkillStats.DamageReduction: return DamageReduction;
            case SkillStats.StrikeResistance: case SkillStats.TechniqueResistance: return PhysicalResistance;
            case SkillStats.SpellResistance: case SkillStats.CurseResistance: return ElementalResistance;
            case SkillStats.CriticalResistance: return CriticalResistance;
            case SkillStats.Cooldown: return Cooldown;
        }
        // Any other stat, AllStats, StatsExceptVIT and AllResistances among them, reads as 0.
        return 0;
    }

    // adds to a stat; false for a stat that a unit does not have
    public bool add(SkillStats stat, float value)
    {
        switch (stat)
        {
            case SkillStats.HP: HP += value; break;
            case SkillStats.STR: case SkillStats.ATTACK: STR += value; break;
            case SkillStats.DEX: DEX += value; break;
            case SkillStats.VIT: VIT += value; break;
            case SkillStats.INT: case SkillStats.ATTACK_SPELL: INT += value; break;
            case SkillStats.AllStats: AllStats += value; break;
            case SkillStats.StatsExceptVIT: StatsExceptVIT += value; break;
            case SkillStats.CritChance: CritChance += value; break;
            case SkillStats.CritChanceMultiplier: CritMultiplier += value; break;
            case SkillStats.BlockChance: BlockChance += value; break;
            case SkillStats.EvadeChance: EvadeChance += value; break;
            case SkillStats.MissChance: MissChance += value; break;
            case SkillStats.DamageReduction: DamageReduction += value; break;
            case SkillStats.StrikeResistance: case SkillStats.TechniqueResistance: PhysicalResistance += value; break;
            case SkillStats.SpellResistance: case SkillStats.CurseResistance: ElementalResistance += value; break;
            // AllResistances is the one id here that raises two fields at once.
            case SkillStats.AllResistances: PhysicalResistance += value; ElementalResistance += value; break;
            case SkillStats.CriticalResistance: CriticalResistance += value; break;
            case SkillStats.Cooldown: Cooldown += value; break;
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// a arrives as a copy, so summing field by field changes neither operand; every field, the
    /// shared bonuses too, is added.
    /// </summary>
    public static BattleStats operator +(BattleStats a, BattleStats b)
    {
        a.HP += b.HP; a.STR += b.STR; a.DEX += b.DEX; a.VIT += b.VIT; a.INT += b.INT;
        a.AllStats += b.AllStats; a.StatsExceptVIT += b.StatsExceptVIT;
        a.CritChance += b.CritChance; a.CritMultiplier += b.CritMultiplier;
        a.BlockChance += b.BlockChance; a.EvadeChance += b.EvadeChance; a.MissChance += b.MissChance;
        a.DamageReduction += b.DamageReduction; a.PhysicalResistance += b.PhysicalResistance;
        a.ElementalResistance += b.ElementalResistance; a.CriticalResistance += b.CriticalResistance;
        a.Cooldown += b.Cooldown;
        return a;
    }

    // share of a hit that armor stops: more armor stops more, a caster above the target's level gets through more
    public float calcDamageReduction(int casterLevel, int targetLevel)
    {
        // Zero or negative armor stops nothing.
        if (DamageReduction <= 0) return 0;
        // k grows with the caster's level (0 counts as 1) and by 5 for each level the caster
        // stands above the target; a caster below the target adds nothing.
        float k = 10f * Mathf.Max(1, casterLevel) + 5f * Mathf.Max(0, casterLevel - targetLevel);
        // E.g. DamageReduction 30, caster 5, target 3: k = 50 + 10 = 60, share 30/90 ≈ 0.33;
        // DamageReduction 300 at equal level 1 gives 300/310, capped at 0.75.
        return Mathf.Clamp(DamageReduction / (DamageReduction + k), 0f, 0.75f);
    }
}
