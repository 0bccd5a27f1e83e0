using System.Collections.Generic;
using Saga.Common;
using UnityEngine;
using Action = Saga.Database.Entities.Action;

// A set of battle slots, and the filters that find casters and targets among them
public class BattleSlots : List<BattleSlotBase>
{
    // the slot that FindSelectedTarget picks first when it may (the tutorial points it elsewhere)
    public static Slots FindSelectedTargetWillSelectSpecificSlot = Slots.FIRST;

    const Slots FrontRow = Slots.Front | Slots.FrontLeft | Slots.FrontRight;
    const Slots BackRow = Slots.BackLeft | Slots.BackRight;

    public BattleSlots Append(BattleSlotBase slot)
    {
        if (slot != null && !Contains(slot)) Add(slot);
        return this;
    }

    public BattleSlots Append(BattleSlots slots)
    {
        if (slots != null) foreach (var s in slots) Append(s);
        return this;
    }

    public BattleSlots Copy()
    {
        return new BattleSlots().Append(this);
    }

    BattleSlots Where(System.Predicate<BattleSlotBase> match)
    {
        BattleSlots result = new BattleSlots();
        foreach (var s in this) if (match(s)) result.Add(s);
        return result;
    }

    public BattleSlots Alive() { return Where(s => s.Alive); }
    public BattleSlots AllNotEmpty() { return Where(s => !s.IsEmpty); }
    // the slots holding a unit of that side (the battle's result and revive read each one's Entity)
    public BattleSlots WithRelation(Relation relation) { return Where(s => (s.Relation & relation) != 0 && s.Entity != null); }
    public BattleSlots WithFraction(Fractions fraction) { return Where(s => (s.Fraction & fraction) != 0); }
    public BattleSlots WithSlot(Slots slots) { return Where(s => (s.Slot & slots) != 0); }
    public BattleSlots Excluding(BattleSlotBase slot) { return Where(s => s != slot); }
    public BattleSlots NotRooted() { return Where(s => !s.IsRooted); }
    public BattleSlots NotCharged() { return Where(s => !s.IsCharged); }
    public BattleSlots CanMove() { return Where(s => s.canMove()); }

    // the slots whose side, seen from a caster of casterRelation, is the action's relation (Friendly: its own side, Hostile: the other)
    public BattleSlots WithRelation(Relation casterRelation, Relation actionRelation)
    {
        if ((actionRelation & Relation.Any) == Relation.Any || actionRelation == Relation.None) return Copy();
        return Where(s => (s.Relation == casterRelation) == ((actionRelation & Relation.Friendly) != 0));
    }

    public BattleSlotBase AtSlot(Slots slot)
    {
        foreach (var s in this) if (s.Slot == slot) return s;
        return null;
    }

    public BattleSlotBase Any()
    {
        return Count > 0 ? this[UnityEngine.Random.Range(0, Count)] : null;
    }

    public BattleSlots Random()
    {
        return new BattleSlots().Append(Any());
    }

    // - - - TARGETING - - -

    // the targets of an action by its Targets flags: side, row, life, the selected one, previous ones, the weakest, one at random
    public BattleSlots WithTarget(Targets target, Relation casterRelation, Relation actionRelation, Fractions casterFraction, Slots slots = Slots.None, BattleSlotBase selected = null, BattleSlots previous = null, BattleSlotBase caster = null)
    {
        BattleSlots result = WithRelation(casterRelation, actionRelation);
        if (slots != Slots.None) result = result.WithSlot(slots);
        if ((target & Targets.Free) != 0) result = result.Where(s => s.IsEmpty || ((target & Targets.Dead) != 0 && !s.Alive));
        else if ((target & Targets.Dead) != 0) result = result.Where(s => !s.IsEmpty && !s.Alive);
        else result = result.Alive();
        result = result.Where(s => !s.effects.hasEffect(SkillEffects.UnTargetable, SkillStats.None) || s == caster || s == selected);
        bool front = (target & Targets.Front) != 0, back = (target & Targets.Back) != 0;
        if (front != back) result = result.WithSlot(front ? FrontRow : BackRow);
        if (caster != null && (target & Targets.Self) == 0 && (front || back)) result = result.Excluding(caster);
        if (caster != null && (target & ~Targets.Self) == 0 && (target & Targets.Self) != 0) return new BattleSlots().Append(caster);
        if ((target & Targets.Previous) != 0 && previous != null) result = result.Where(s => previous.Contains(s));
        if ((target & Targets.NotPrevious) != 0 && previous != null) result = result.Where(s => !previous.Contains(s));
        // a selected target, chosen among its rows' slots (AnySelected...), is the only one reached
        if ((target & Targets.Selected) != 0 && (target & Targets.Random) == 0 && (selected != null || (!front && !back)))
        {
            return result.Where(s => s == selected);
        }
        if ((target & Targets.Weak) != 0) result = result.Weakest();
        if ((target & Targets.Random) != 0) result = result.Random();
        return result;
    }

    public BattleSlots WithTarget(BattleSlotBase caster, Action action, Targets target, BattleSlotBase selected)
    {
        return WithTarget(target, caster.Relation, action.Relation, caster.Fraction, Slots.None, selected, null, caster);
    }

    public BattleSlots WithTargetAndSelected(Targets target, Relation casterRelation, Relation actionRelation, Fractions casterFraction, Slots slots, BattleSlotBase selected, BattleSlots previous)
    {
        if (target == Targets.Self) return new BattleSlots().Append(selected);
        return WithTarget(target, casterRelation, actionRelation, casterFraction, slots, selected, previous);
    }

    BattleSlots Weakest()
    {
        BattleSlotBase weakest = null;
        foreach (var s in this) if (weakest == null || s.ActiveHealth < weakest.ActiveHealth) weakest = s;
        return new BattleSlots().Append(weakest);
    }

    // the first slot of the relation whose unit can act
    public BattleSlotBase FindCaster(Relation relation, bool anyIfNone)
    {
        foreach (var s in WithRelation(relation)) if (s.canMove()) return s;
        return null;
    }

    // the slots the caster's skill may be aimed at
    public BattleSlots FindPossibleTargets(BattleSlotBase caster, bool anyIfNone)
    {
        if (caster == null || caster.ActiveSkill == null || caster.ActiveSkill.mainAction == null) return new BattleSlots();
        Action action = caster.ActiveSkill.mainAction;
        Targets aim = action.Target & (Targets.Front | Targets.Back | Targets.Self | Targets.Dead | Targets.Free);
        if ((action.Target & (Targets.Front | Targets.Back)) == 0) aim |= Targets.Front | Targets.Back | Targets.Self;
        BattleSlots result = WithTarget(aim, caster.Relation, action.Relation, caster.Fraction, Slots.None, null, null, caster);
        result = result.Where(s => !s.effects.hasEffect(SkillEffects.UnSelectable, SkillStats.None));
        if (result.Count == 0 && anyIfNone) result = WithRelation(caster.Relation, action.Relation).Alive();
        return result;
    }

    // the target the caster aims at by itself: the one at the preferred slot, else the weakest
    public BattleSlotBase FindSelectedTarget(BattleSlotBase caster, bool anyIfNone)
    {
        BattleSlots possible = FindPossibleTargets(caster, anyIfNone);
        BattleSlotBase preferred = possible.AtSlot(FindSelectedTargetWillSelectSpecificSlot);
        if (preferred != null) return preferred;
        BattleSlots weakest = possible.Weakest();
        return weakest.Count > 0 ? weakest[0] : null;
    }

    public BattleSlots FindAffectedTargets(BattleSlotBase caster, BattleSlotBase target, bool anyIfNone)
    {
        if (caster == null || caster.ActiveSkill == null) return new BattleSlots();
        return FindAffectedTargets(caster, caster.ActiveSkill.mainAction, target, anyIfNone);
    }

    // the slots one action of the caster reaches, the selected one given
    public BattleSlots FindAffectedTargets(BattleSlotBase caster, Action action, BattleSlotBase selected, bool anyIfNone)
    {
        if (caster == null || action == null) return new BattleSlots();
        BattleSlots result = BattleSlotBase.refineSlotsByAction(this, action.Effect, action.Stats).Append(this.Where(s => s.IsEmpty && (action.Target & Targets.Free) != 0));
        result = result.WithTarget(action.Target, caster.Relation, action.Relation, caster.Fraction, Slots.None, selected, null, caster);
        if (result.Count == 0 && anyIfNone && selected != null) result.Append(selected);
        return result;
    }

    // where each action of an item (a skill with no caster, used by the player) may be aimed
    public BattleSlots FindPossibleTargetsForAnItem(SkillInfo skill, out Dictionary<Action, BattleSlots> actions)
    {
        actions = new Dictionary<Action, BattleSlots>();
        BattleSlots result = new BattleSlots();
        if (skill == null) return result;
        foreach (Action action in skill.Actions)
        {
            Targets aim = action.Target | Targets.Front | Targets.Back | Targets.Self;
            BattleSlots targets = BattleSlotBase.refineSlotsByAction(this, action.Effect, action.Stats)
                .WithTarget(aim & ~(Targets.Selected | Targets.Random | Targets.Weak), Relation.Friendly, action.Relation, Fractions.Player);
            actions[action] = targets;
            if (action == skill.mainAction) result.Append(targets);
        }
        return result;
    }

    // the slots each action of an item reaches, the selected one given
    public BattleSlots FindAffectedTargetsForAnItem(SkillInfo skill, BattleSlotBase target, out Dictionary<Action, BattleSlots> actions)
    {
        actions = new Dictionary<Action, BattleSlots>();
        BattleSlots result = new BattleSlots();
        if (skill == null) return result;
        foreach (Action action in skill.Actions)
        {
            BattleSlots targets = BattleSlotBase.refineSlotsByAction(this, action.Effect, action.Stats)
                .WithTarget(action.Target, Relation.Friendly, action.Relation, Fractions.Player, Slots.None, target, null);
            actions[action] = targets;
            result.Append(targets);
        }
        return result;
    }

    // the debug console's switch (its toggle shows and flips it; the targeting here logs nothing)
    public static bool DebugTargets;

    public override string ToString()
    {
        List<string> titles = new List<string>();
        foreach (var s in this) titles.Add(string.Format("{0}[{1}]", s.Title, s.Slot));
        return "{" + string.Join(", ", titles.ToArray()) + "}";
    }
}
