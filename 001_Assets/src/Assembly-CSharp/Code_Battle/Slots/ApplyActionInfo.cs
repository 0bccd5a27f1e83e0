/*
 * Carries the inputs needed to apply one database action from a caster to a set of target slots,
 * together with the condition and trigger context it runs under. The static New factory fills the
 * common fields and puts an empty BattleSlots in place of a null previous, so readers of previous
 * need no null check. Other fields, such as flag, conditionOwner, conditionAction and trigger,
 * stay at their defaults until a caller sets them. Effects live in a list that is created on first
 * use, and the effect property is a shortcut to its first entry.
 */
using Saga.Common;
using Saga.Database.Entities;
using System;

public class ApplyActionInfo
{
    public Saga.Database.Entities.Action action;
    public BattleSlotBase caster;
    public BattleSlots targets;
    public bool isMainAction;
    public bool applyConditions;
    public BattleSlots characters;
    public BattleSlots previous;
    public SkillInfo skill;
    public SkillPerformFlag flag;
    public int casterLevel;
    public Relation casterRelation;
    public Fractions casterFraction;
    public BattleSlotBase conditionOwner;
    public Saga.Database.Entities.ActionCondition conditionAction;
    public bool ignoreConditionCheck;
    public bool isGlobalAction;
    public Saga.Common.ActionConditionTrigger trigger;
    public EffectList effects;

    public ApplyActionInfo()
    {
    }

    public Effect effect
    {
        get
        {
            if (effects != null && effects.Count > 0)
            {
                return effects[0];
            }

            return null;
        }
        // Setting appends rather than replaces, so after several sets the getter still returns the
        // first effect ever added.
        set
        {
            if (effects == null)
            {
                effects = new EffectList();
            }

            effects.Add(value);
        }
    }

    public void AddEffect(Effect e)
    {
        if (effects == null)
        {
            effects = new EffectList();
        }

        effects.Add(e);
    }

    public static ApplyActionInfo New(Saga.Database.Entities.Action action, BattleSlotBase caster, BattleSlots targets, bool isMainAction, bool applyConditions, BattleSlots characters, BattleSlots previous, int aCasterLevel, Saga.Common.Relation aCasterRelation, Saga.Common.Fractions aCasterFraction, SkillInfo aSkill = null)
    {
        return new ApplyActionInfo { action = action, caster = caster, targets = targets, isMainAction = isMainAction, applyConditions = applyConditions, casterLevel = aCasterLevel, casterRelation = aCasterRelation, casterFraction = aCasterFraction, characters = characters, previous = previous != null ? previous : new BattleSlots(), skill = aSkill };
    }
}
