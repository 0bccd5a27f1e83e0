/*
 * Checks battle rules on units built in code, without a battle scene. Unit makes UnitInfo records,
 * Slot wraps them in BattleSlotUnit objects, Act builds single-target actions, and Apply runs an
 * action through BattleSlotBase.applyActionForTargets and returns the target's health and result
 * flags. Some cases instead call performSkill, FindAffectedTargets, the effect list's updateEffect
 * or BattleStatsCalculator directly. The constructor resets the shared host before each case and
 * creates a BattleHandler, whose events some cases subscribe to.
 */
using System;
using System.Linq;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using Xunit;
using Action = Saga.Database.Entities.Action;

/// <summary>
/// Classes in the same xUnit collection never run in parallel, so cases that share the static host
/// cannot overlap.
/// </summary>
[Collection("Host")]
public class BattleTests
{
    readonly GameObject scene;
    /// <summary>
    /// OnSkillPerformed and OnUnitKilled are subscribed on this handler in the cases below.
    /// </summary>
    readonly BattleHandler handler;

    public BattleTests()
    {
        // The reset comes before any object is made, so each case builds its scene on a reset
        // host.
        Host.Reset();
        scene = new GameObject("battle");
        handler = scene.AddComponent<BattleHandler>();
    }

    /// <summary>
    /// Every unit gets Strength 10 and Level 1 and uses its name as UnitID; the strength checks
    /// below start from that 10.
    /// </summary>
    static UnitInfo Unit(string name, float hp, Slots slot)
    {
        return new UnitInfo { Name = name, UnitID = name, Health = hp, Strength = 10, Level = 1, Slot = slot };
    }

    static BattleSlotUnit Slot(UnitInfo unit, Relation relation)
    {
        var slot = new GameObject(unit.Name).AddComponent<BattleSlotUnit>();
        slot.Relation = relation;
        // Friendly slots join the Player fraction and every other relation joins the Monster
        // fraction, so a Hostile slot here is always a monster.
        slot.Fraction = relation == Relation.Friendly ? Fractions.Player : Fractions.Monster;
        slot.Slot = unit.Slot;
        // Initialize runs last, after Relation, Fraction and Slot are set, and gets null as its
        // second argument.
        slot.Initialize(unit, null);
        return slot;
    }

    static Action Act(SkillEffects effect, SkillStats stat, float power, Relation relation)
    {
        // Targets.Selected aims the action at the one slot chosen as target; the power is a fixed
        // value, so Act(..., 30, ...) means 30 points before evade, block, crit, resistance or
        // armor.
        var a = new Action { Effect = effect, Stats = stat, Target = Targets.Selected, Relation = relation };
        a.Power.fixedValue = power;
        return a;
    }

    static float Apply(Action action, BattleSlotBase caster, BattleSlotBase target, out SkillPerformFlag flag)
    {
        // Only the target is affected, but the characters list passed on holds both caster and
        // target.
        var targets = new BattleSlots().Append(target);
        var info = ApplyActionInfo.New(action, caster, targets, true, false, new BattleSlots().Append(caster).Append(target), null, 1, caster.Relation, caster.Fraction);
        BattleSlotBase.applyActionForTargets(info);
        // The flag is read from the info after the call, where the evade, block, crit and resist
        // outcomes are expected.
        flag = info.flag;
        return target.ActiveHealth;
    }

    [Fact]
    public void ASkillPerformedByItsCasterLowersTheTargetsHealthAndEndsWithSkillPerformed()
    {
        var knight = Unit("knight", 100, Slots.Front);
        var skill = new SkillInfo { Name = "slash", Rate = Rates.Two };
        skill.Actions.Add(Act(SkillEffects.Damage, SkillStats.HP, 30, Relation.Hostile));
        knight.Skills.Add(skill);
        var caster = Slot(knight, Relation.Friendly);
        var target = Slot(Unit("orc", 100, Slots.Front), Relation.Hostile);
        SkillInfo performed = null;
        // Subscribed before the skill runs, so the event raised while it is performed is caught.
        handler.OnSkillPerformed += (c, t, s) => performed = s;

        // Of the caster and the orc, only the slots this skill reaches with the orc chosen are
        // kept; the checks below show the caster is untouched.
        var targets = new BattleSlots().Append(caster).Append(target).FindAffectedTargets(caster, target, false);
        caster.performSkill(skill, targets, target);
        Host.Run(3);

        // 30 damage on 100 health leaves 70, and statsRel holds the change relative to the base as
        // -30.
        Assert.Equal(70f, target.ActiveHealth);
        Assert.Equal(-30f, target.statsRel.HP);
        Assert.Equal(100f, caster.ActiveHealth);
        Assert.Same(skill, performed);
        // The cooldown follows the skill's Rate: Rates.Two gives 2. While it lasts, the caster
        // cannot move.
        Assert.Equal(2, caster.Cooldown);
        Assert.False(caster.canMove());
    }

    [Fact]
    public void AnAimedSkillHitsOnlyTheChosenSlotOfItsRowAndAnAreaSkillTheWholeRow()
    {
        var caster = Slot(Unit("knight", 100, Slots.Front), Relation.Friendly);
        BattleSlotBase left = Slot(Unit("orc", 100, Slots.FrontLeft), Relation.Hostile), front = Slot(Unit("wolf", 100, Slots.Front), Relation.Hostile);
        // The imp is in the back row and the knight is friendly, so neither is hit in either case.
        var all = new BattleSlots().Append(caster).Append(left).Append(front).Append(Slot(Unit("imp", 100, Slots.BackLeft), Relation.Hostile));
        var action = Act(SkillEffects.Damage, SkillStats.HP, 30, Relation.Hostile);
        action.Target = Targets.AnySelectedFront;
        // The aimed front skill keeps only the chosen wolf, even though the orc shares the front
        // row.
        Assert.Equal(new[] { front }, all.FindAffectedTargets(caster, action, front, false).ToArray());
        action.Target = Targets.AllFront;
        // The area front skill takes every hostile front-row slot in list order: the orc, then the
        // wolf.
        Assert.Equal(new[] { left, front }, all.FindAffectedTargets(caster, action, front, false).ToArray());
    }

    [Fact]
    public void DamageIsEvadedBlockedCriticalResistedOrReducedByArmorAndKills()
    {
        var caster = Slot(Unit("knight", 100, Slots.Front), Relation.Friendly);
        var hit = Act(SkillEffects.Damage, SkillStats.HP, 20, Relation.Hostile);
        SkillPerformFlag flag;

        var evader = Unit("rogue", 100, Slots.Front); evader.EvadeChance = 100;
        // An evade chance of 100 turns the 20-point hit aside fully: health stays 100 and Evaded
        // is set.
        Assert.Equal(100f, Apply(hit, caster, Slot(evader, Relation.Hostile), out flag));
        Assert.True((flag & SkillPerformFlag.Evaded) != 0);

        var blocker = Unit("guard", 100, Slots.Front); blocker.BlockChance = 1;
        // A block halves the hit: 20 becomes 10, leaving 90.
        Assert.Equal(90f, Apply(hit, caster, Slot(blocker, Relation.Hostile), out flag));
        Assert.True((flag & SkillPerformFlag.Blocked) != 0);

        // Initialize is called again after each change to the entity's crit fields. Resetting
        // CritChance to 0 keeps the resistance, armor and kill cases below free of crits.
        caster.Entity.CritChance = 100; caster.Entity.CritMultiplier = 3;
        caster.Initialize(caster.Entity, null);
        // Multiplier 3 turns 20 into 60 damage: 100 − 60 = 40.
        Assert.Equal(40f, Apply(hit, caster, Slot(Unit("orc", 100, Slots.Front), Relation.Hostile), out flag));
        Assert.True((flag & SkillPerformFlag.Crit) != 0);
        caster.Entity.CritChance = 0;
        caster.Initialize(caster.Entity, null);

        var golem = Unit("golem", 100, Slots.Front); golem.PhysicalResistance = 1;
        // Resistance 1 cancels the physical hit entirely and sets Resisted.
        Assert.Equal(100f, Apply(hit, caster, Slot(golem, Relation.Hostile), out flag));
        Assert.True((flag & SkillPerformFlag.Resisted) != 0);

        var armored = Unit("armored", 100, Slots.Front); armored.PhysicalArmor = 10;
        // Armor is subtracted from the hit: 20 − 10 = 10 damage, leaving 90.
        Assert.Equal(90f, Apply(hit, caster, Slot(armored, Relation.Hostile), out flag));

        BattleSlotBase killed = null;
        // Subscribed before the killing blow, so the killed slot is recorded when it dies.
        handler.OnUnitKilled += (c, t) => killed = t;
        var weak = Slot(Unit("rat", 15, Slots.Front), Relation.Hostile);
        // 20 damage against 15 health ends at 0, not −5; the rat is no longer alive and is the
        // slot reported by OnUnitKilled.
        Assert.Equal(0f, Apply(hit, caster, weak, out flag));
        Assert.False(weak.Alive);
        Assert.Same(weak, killed);
    }

    [Fact]
    public void AHealDoesNotGoAboveMaximumHealth()
    {
        var priest = Slot(Unit("priest", 100, Slots.Front), Relation.Friendly);
        var hurt = Unit("knight", 100, Slots.FrontLeft);
        // An HP stat value of −30 starts the knight at 70 of its 100.
        hurt.Stats.setStatValue(SkillStats.HP, -30);
        var knight = Slot(hurt, Relation.Friendly);
        Assert.Equal(70f, knight.ActiveHealth);

        SkillPerformFlag flag;
        // 70 + 50 would be 120, but the heal stops at the maximum of 100, so relative HP returns
        // to 0 rather than +20.
        Assert.Equal(100f, Apply(Act(SkillEffects.Restore, SkillStats.HP, 50, Relation.Friendly), priest, knight, out flag));
        Assert.Equal(0f, knight.statsRel.HP);
        Assert.Equal(100f, knight.TotalHealth);
    }

    [Fact]
    public void AnEffectWithADurationAppliesEachTurnWithoutStackingAndEndsAfterItsTurns()
    {
        var caster = Slot(Unit("witch", 100, Slots.Front), Relation.Friendly);
        var target = Slot(Unit("orc", 100, Slots.Front), Relation.Hostile);
        var curse = Act(SkillEffects.Decrease, SkillStats.STR, 4, Relation.Hostile);
        // The curse lasts two turns and is kept as one entry in the target's effects.
        curse.Duration = Duration.Next;
        curse.Turns = 2;
        SkillPerformFlag flag;
        Apply(curse, caster, target, out flag);
        Assert.Single(target.effects);
        var characters = new BattleSlots().Append(caster).Append(target);

        // First update: 10 − 4 = 6.
        target.effects.updateEffect(target, characters, true, true, false);
        Assert.Equal(6f, target.statsActual.ActualSTR);
        // Second update: still 6, because the same effect is not applied a second time on top.
        target.effects.updateEffect(target, characters, true, true, false);
        Assert.Equal(6f, target.statsActual.ActualSTR);
        Assert.Single(target.effects);
        // Third update: both turns are over, so the effect is removed and strength is back to 10.
        target.effects.updateEffect(target, characters, true, true, false);
        Assert.Empty(target.effects);
        Assert.Equal(10f, target.statsActual.ActualSTR);
    }

    [Fact]
    public void APotionOnAUnitRaisesItsStatsInTheStatsPreviewUntilItsTimeIsUp()
    {
        var calc = new GameObject("units_calc").AddComponent<BattleStatsCalculator>();
        var slot = new GameObject("slot").AddComponent<BattleSlotUnit>();
        slot.Slot = Slots.Front;
        // The calculator is given a single empty slot at Front. The knight below also stands at
        // Front, and its calculated stats are expected to appear in this slot.
        calc.units = new BattleSlotBase[] { slot };

        var knight = Unit("knight", 100, Slots.Front);
        // Applied now for one hour, so it is still running.
        var potion = new PersistentAction { Type = SkillTypes.PERSISTENT_POSITIVE, Effect = SkillEffects.Increase, Stats = SkillStats.STR, Target = Targets.Self, Relation = Relation.Friendly, AppliedOn = PlayerInfo.GetServerTime(), Time = TimeSpan.FromHours(1) };
        potion.Power.fixedValue = 5;
        knight.Actions.Add(potion);
        // Applied two hours ago for one hour, so it is already over.
        var expired = new PersistentAction { Type = SkillTypes.PERSISTENT_POSITIVE, Effect = SkillEffects.Increase, Stats = SkillStats.DEX, Target = Targets.Self, Relation = Relation.Friendly, AppliedOn = PlayerInfo.GetServerTime() - TimeSpan.FromHours(2), Time = TimeSpan.FromHours(1) };
        expired.Power.fixedValue = 5;
        knight.Actions.Add(expired);
        var units = new UnitInfoList();
        units.Add(knight);

        calc.calcStats(units, new PersistentActionList());

        // The base strength of 10 plus the potion's 5 gives 15. The expired DEX bonus adds
        // nothing, and health is unchanged.
        Assert.Equal(15f, slot.statsActual.ActualSTR);
        Assert.Equal(0f, slot.statsActual.ActualDEX);
        Assert.Equal(100f, slot.ActiveHealth);
    }

    [Fact]
    public void ATempleBuffOfTwoActionsReplacesItsOldEffectWithBothActions()
    {
        var blessing = new SkillInfo { Name = "txt_skill_blessing" };
        blessing.Actions.Add(Act(SkillEffects.Increase, SkillStats.STR, 5, Relation.Friendly));
        blessing.Actions.Add(Act(SkillEffects.Increase, SkillStats.DEX, 3, Relation.Friendly));
        var actions = new PersistentActionList();
        // An older effect whose title matches the blessing's Name, for a stat the blessing does
        // not touch.
        actions.Add(new PersistentAction { Stats = SkillStats.HP, PersistentTitleId = "txt_skill_blessing" });

        BattleStatsCalculator.applyPlayerEffects(actions, blessing);

        // The old HP entry is gone, replaced by one entry per blessing action in action order:
        // STR, then DEX.
        Assert.Equal(new[] { SkillStats.STR, SkillStats.DEX }, actions.Select(a => a.Stats).ToArray());
    }
}
