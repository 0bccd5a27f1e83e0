/*
 * Holds one battle position's occupant and applies the combat rules to it. Initialize builds base
 * stats from the UnitInfo, and recalcStats combines them with the per-action effect stats and the
 * lasting changes into statsActual and the health values. A cast runs performSkill, then
 * OnPrePerformMainStarted after the attack animation, then applyActionForTargets for each action,
 * which calls applyAction on each target, then OnPerformSkillEnded after the longest animation.
 * Two static collections are shared by all slots: the initialized slots, which decide whether an
 * effect is still held anywhere, and a queue of casts applied after the current cast. The kinds of
 * slot override the virtual hooks at the end to draw all this.
 */
using System.Collections.Generic;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using Action = Saga.Database.Entities.Action;

// A place on the battle field and the unit or monster on it: its stats, effects, cooldowns, and the rules of what its actions do
public abstract class BattleSlotBase : MonoBehaviour
{
    // A cast waiting to be applied after the current one (reflected damage)
    public class CasterActionSelectedTarget
    {
        public BattleSlotBase caster;
        public BattleSlotBase selected;
        public Action action;
        public SkillPerformFlag flag;

        public static CasterActionSelectedTarget New(BattleSlotBase caster, BattleSlotBase selected, Action action, SkillPerformFlag flag)
        {
            return new CasterActionSelectedTarget { caster = caster, selected = selected, action = action, flag = flag };
        }
    }

    /// <summary>
    /// Shared by every slot: pushCast fills it and applyPushedCasts drains it at the end of a cast.
    /// </summary>
    static Queue<CasterActionSelectedTarget> pendingCasts = new Queue<CasterActionSelectedTarget>();
    /// <summary>
    /// Slots that initialized with a unit and were not emptied or destroyed since; isHeld scans
    /// their effects.
    /// </summary>
    static List<BattleSlotBase> initializedSlots = new List<BattleSlotBase>();

    public Slots Slot { get; set; }
    public Relation Relation { get; set; }
    public Fractions Fraction { get; set; }
    public Transform center;
    public bool skipDeathSound;

    public EffectList effects = new EffectList();
    public BattleStats statsBase;
    public BattleStats statsActual;
    /// <summary>
    /// Lasting changes from the unit's own stats and from applied actions; its HP is the damage
    /// taken, kept between minus the total health and 0 by recalcStats.
    /// </summary>
    public BattleStats statsRel;
    /// <summary>
    /// Sum of _effectStats, rebuilt on every recalcStats.
    /// </summary>
    public BattleStats statsEffectsRel;
    public KillDataList kills = new KillDataList();
    // experience of the units this one killed in the battle
    public float expCollected;

    public ActionDescriptor Action { get; set; }
    public BattleSlotStates State { get; protected set; }
    /// <summary>
    /// May hold a negative value; Cooldown reads it clamped at 0, and canMove needs that to be 0.
    /// </summary>
    public int ActualCooldown { get; set; }
    public bool IsCharged { get; set; }
    public bool CanApplyCharge { get; set; }
    /// <summary>
    /// Turns left before the super skill charges; starts at SuperSkillRate and counts down in
    /// decreaseChargeCooldown.
    /// </summary>
    public int ChargeCooldown { get; protected set; }

    protected bool _isSelected;
    protected BattleSlotBase _savedMainTarget;
    protected SkillInfo _savedSkill;
    protected BattleSlots _activeTargets = new BattleSlots();
    protected BattleSlots _previousTargets = new BattleSlots();

    UnitInfo _entity;
    bool _alive;
    bool _moved;
    bool _inputActive = true;
    bool _isRooted;
    bool _isImmune;
    float _totalHealth;
    float _activeHealth;
    /// <summary>
    /// The stat change each effect's action currently adds, keyed by the action, so a repeat of the
    /// same action replaces its entry instead of stacking.
    /// </summary>
    Dictionary<Action, BattleStats> _effectStats = new Dictionary<Action, BattleStats>();

    public UnitInfo Entity { get { return _entity; } set { _entity = value; } }
    public BattleSlotMonster AsMonster { get { return this as BattleSlotMonster; } }
    public BattleSlotUnit AsUnit { get { return this as BattleSlotUnit; } }
    public bool Initialized { get; private set; }
    public bool IsEmpty { get { return _entity == null || !Initialized; } }
    /// <summary>
    /// Even with _alive set, an empty slot reads as dead.
    /// </summary>
    public bool Alive { get { return _alive && !IsEmpty; } set { _alive = value; } }
    public bool IsRooted { get { return _isRooted; } }
    public float ActiveHealth { get { return _activeHealth; } }
    public float TotalHealth { get { return _totalHealth; } }
    public float exp { get { return _entity != null ? _entity.ExperienceToKill : 0; } }

    public string Title
    {
        get { return _entity != null ? LocalLang.findTextWithStringId(_entity.Name) : name; }
    }

    public SkillInfoList Skills { get { return _entity != null ? _entity.Skills : new SkillInfoList(); } }
    public SkillInfo ActiveSkill { get { return Skills.Count > 0 ? Skills[0] : null; } }
    public SkillInfo SuperSkill { get { return Skills.Count > 1 ? Skills[1] : null; } }
    public int Rate { get { return rateInTurns(ActiveSkill); } }
    public int SuperSkillRate { get { return rateInTurns(SuperSkill); } }
    public int Cooldown { get { return Mathf.Max(0, ActualCooldown); } }

    /// <summary>
    /// A skill's rate as a count of turns: no skill, Rates.None and Rates.Immediate all count as 1;
    /// any other rate is its integer value.
    /// </summary>
    static int rateInTurns(SkillInfo skill)
    {
        if (skill == null || skill.Rate == Rates.None || skill.Rate == Rates.Immediate) return 1;
        return (int)skill.Rate;
    }

    protected virtual void OnDestroy()
    {
        // Once removed, isHeld no longer counts the effects this slot held.
        initializedSlots.Remove(this);
    }

    // - - - SET UP - - -

    public virtual bool Initialize(UnitInfo info, BalanceAsset balance)
    {
        _entity = info;
        effects = new EffectList();
        _effectStats.Clear();
        kills = new KillDataList();
        expCollected = 0;
        _activeTargets = new BattleSlots();
        _previousTargets = new BattleSlots();
        _moved = false;
        _isSelected = false;
        IsCharged = false;
        CanApplyCharge = false;
        statsBase = BattleStats.FromUnit(info);
        statsRel = BattleStats.zero;
        statsEffectsRel = BattleStats.zero;
        // A null unit leaves the slot empty and dead, yet the call still reports success; every
        // path returns true.
        Initialized = info != null;
        if (!Initialized)
        {
            _alive = false;
            return true;
        }
        // Checked first so a slot initialized again keeps a single entry.
        if (!initializedSlots.Contains(this)) initializedSlots.Add(this);
        if (info.Stats != null)
        {
            foreach (var s in info.Stats)
            {
                // The unit's own stored stats count as lasting changes on top of statsBase.
                statsRel.add(s.Stat, s.Value);
            }
        }
        _alive = info.IsAlive;
        ChargeCooldown = SuperSkillRate;
        ActualCooldown = 0;
        recalcStats();
        // A living unit with no health left after the first recalculation has its damage cleared,
        // so it starts at full total health.
        if (_alive && _activeHealth <= 0)
        {
            statsRel.HP = 0;
            recalcStats();
        }
        return true;
    }

    // the place shows no unit (a monster with no skin keeps its info: its place still counts among its side's)
    public virtual void setEmpty()
    {
        Initialized = false;
        _alive = false;
        effects = new EffectList();
        // _entity stays set, but Initialized is false, so IsEmpty reads true and the slot's
        // effects stop counting in isHeld.
        initializedSlots.Remove(this);
    }

    // perks and equipped items (the effects of the bag item each one holds) become effects of this slot
    public void inintializePerksAndEquippment(BattleSlots slots)
    {
        if (IsEmpty) return;
        foreach (SkillInfo perk in _entity.Perks)
        {
            foreach (Action action in perk.Actions)
            {
                // Copies data from the perk into the action before the effect is made from it.
                action.importActionDerivedData(perk);
                addOwnEffect(action, Relation, Fraction, ActionType.Perk).caster = this;
            }
        }
        foreach (EquippmentInfo item in _entity.EquippedItems)
        {
            InventoryItemInfo data = item._userData as InventoryItemInfo;
            // Unequipped items and items without bag data add nothing.
            if (!item.IsEquipped || data == null) continue;
            foreach (Action action in data.equippmentInfo.Actions)
            {
                addOwnEffect(action, Relation, Fraction, ActionType.Perk).caster = this;
            }
        }
        // Raised once, after every perk and item has been added.
        if (BattleHandler.Instance != null) BattleHandler.Instance.callPerksApplied();
    }

    // the unit's own persistent actions (potions, blessings) and the player's that reach it (cast from the unit's side) become effects of this slot
    public void applyGlobalEffects(BattleSlots slots, PersistentActionList actions)
    {
        if (IsEmpty) return;
        if (_entity.Actions != null)
        {
            foreach (PersistentAction action in _entity.Actions)
            {
                // The unit's own actions are added without a target check, except those whose time
                // is up.
                if (!PATimerHanlder.TimeIsUpForPersistentAction(action)) addOwnEffect(action, Relation, Fraction, ActionType.Persistent);
            }
        }
        if (actions == null) return;
        foreach (PersistentAction action in actions)
        {
            if (action.Target == SkillTargets.Special || PATimerHanlder.TimeIsUpForPersistentAction(action)) continue;
            // Finds the slots the action reaches when cast from this slot's side with the action's
            // relation; the effect is added only when this slot is one of them.
            if (slots.WithTarget(action.Target, Relation, action.Relation, Fraction).Contains(this))
            {
                addOwnEffect(action, Relation, Fraction, ActionType.Persistent);
            }
        }
    }

    // an effect held by this slot; it reaches the slots its action names, seen from a caster of that relation
    Effect addOwnEffect(Action action, Relation casterRelation, Fractions casterFraction, ActionType type)
    {
        // Reads _entity.Level, so it needs a unit; both callers return early on an empty slot.
        Effect e = effects.addEffect(action, casterRelation, casterFraction, _entity.Level, this, type);
        e.owner = this;
        return e;
    }

    // - - - STATS - - -

    // statsActual = base + lasting changes + effects on; health kept within 0..total
    public void recalcStats()
    {
        // Example: base HP 100, effects +20 and statsRel.HP -150 give a total of 120, statsRel.HP
        // clamped to -120 and an active health of 0.
        BattleStats fromEffects = BattleStats.zero;
        foreach (var s in _effectStats.Values) fromEffects = fromEffects + s;
        statsEffectsRel = fromEffects;
        // HP is left out of the lasting changes here because statsActual.HP is set from the active
        // health below.
        BattleStats noHP = statsRel;
        noHP.HP = 0;
        statsActual = statsBase + statsEffectsRel + noHP;
        _totalHealth = Mathf.Max(0, statsBase.HP + statsEffectsRel.HP);
        statsRel.HP = Mathf.Clamp(statsRel.HP, -_totalHealth, 0);
        _activeHealth = _totalHealth + statsRel.HP;
        statsActual.HP = _activeHealth;
        // setActualLife in the base also stores _activeHealth, so overrides must call it.
        setTotalLife(_totalHealth);
        setActualLife(_activeHealth);
    }

    // an effect has ended somewhere: drop what effects no longer held by any slot added to this one
    public void updateStats(SkillStats stat, SkillEffects effect)
    {
        // Gathered first and removed afterwards, because a dictionary can't change while it is
        // being enumerated.
        List<Action> gone = new List<Action>();
        foreach (var a in _effectStats.Keys)
        {
            if (!isHeld(a)) gone.Add(a);
        }
        foreach (var a in gone) _effectStats.Remove(a);
        recalcStats();
        updateVisualStates();
    }

    /// <summary>
    /// True as soon as any initialized slot holds an effect whose action equals this one.
    /// </summary>
    static bool isHeld(Action action)
    {
        foreach (var s in initializedSlots)
        {
            foreach (var e in s.effects)
            {
                if (e.action == action) return true;
            }
        }
        return false;
    }

    public void OnEffectRemoved(Effect effect)
    {
        updateStats(effect.action.Stats, effect.action.Effect);
    }

    // a turn starts: the passive effects' share is dropped, the turn's passive effects apply it again; an effect ends after its own turns (EffectList)
    public void resetLocalEffects()
    {
        // The keys are copied into a list so entries can be removed while looping.
        foreach (var a in new List<Action>(_effectStats.Keys))
        {
            if (a.IsPassive) _effectStats.Remove(a);
        }
        // Also drops non-passive entries whose effect no slot holds any longer.
        updateStats(SkillStats.None, SkillEffects.None);
        if (BattleHandler.Instance != null) BattleHandler.Instance.callLocalEffectsReset();
    }

    public void updateEffects()
    {
        if (BattleController.Instance != null) effects.updateEffect(this, false, true, false);
    }

    public void updateVisualStates()
    {
        // The hooks below fire only when a state flips, not on every call.
        bool rooted = effects.findEffects(SkillEffects.Root, SkillStats.None).Count > 0;
        if (rooted != _isRooted)
        {
            _isRooted = rooted;
            OnIsRootedChanged(rooted);
        }
        bool immune = effects.findEffects(SkillEffects.ImmunityToAbilityType, SkillStats.None).Count > 0;
        if (immune != _isImmune)
        {
            _isImmune = immune;
            OnIsImmuneChanged(immune);
        }
    }

    // - - - THE RULES OF AN ACTION - - -

    static float chance(float value)
    {
        // Values above 1 are read as percentages: 25 becomes 0.25, 0.25 stays 0.25, and exactly 1
        // stays 1.
        return value > 1f ? value / 100f : value;
    }

    static bool roll(float value)
    {
        float c = chance(value);
        // A chance of 0 or less never succeeds.
        return c > 0 && UnityEngine.Random.value < c;
    }

    // what an action's power comes to: fixed, or a ratio of the caster's stat for the kind of action, spread by its range
    public static float calcPower(Action action, BattleSlotBase caster)
    {
        // A missing power counts as 0.
        SkillPower p = action.Power;
        if (p == null) return 0;
        float value = p.fixedValue;
        if (p.isRatio && caster != null)
        {
            // A ratio power multiplies fixedValue by the caster's stat for the action's kind: 1.5
            // against an INT of 40 gives 60; a spreadRange of 0.1 then gives anything from 54 to
            // 66.
            value *= caster.statsActual.get(attackStat(action));
        }
        if (p.spreadRange > 0)
        {
            value *= 1f + UnityEngine.Random.Range(-p.spreadRange, p.spreadRange);
        }
        return value;
    }

    static SkillStats attackStat(Action action)
    {
        // Spells, curses and blessings scale with INT, techniques with DEX, everything else with
        // STR.
        switch (action.SubType)
        {
            case SkillSubTypes.Spell: case SkillSubTypes.Curse: case SkillSubTypes.Blessing: return SkillStats.INT;
            case SkillSubTypes.Technique: return SkillStats.DEX;
            default: return SkillStats.STR;
        }
    }

    static bool isElemental(Action action)
    {
        return action.SubType == SkillSubTypes.Spell || action.SubType == SkillSubTypes.Curse || action.Elemental != Elemental.Neutral;
    }

    static bool isStatChange(SkillEffects effect)
    {
        return effect == SkillEffects.Increase || effect == SkillEffects.Decrease;
    }

    // Applies one action of caster to this slot. Damage may be evaded, blocked, critical or resisted (flag);
    // reduction (0..1) is the share armor stops. Lasting stat changes go to stats, an effect's to the effects' share.
    public bool applyAction(Action action, BattleSlotBase caster, ref BattleStats stats, ref SkillPerformFlag flag, ref float dt, bool isMainAction, float reduction)
    {
        if (IsEmpty || action == null) return false;
        // Damage from an effect's tick skips evasion, critical hits, blocking and the armor
        // reduction computed below.
        bool fromEffect = (flag & SkillPerformFlag.Effect) != 0;
        bool wasAlive = Alive;
        float power = calcPower(action, caster);
        float delta = 0;

        if (action.Effect == SkillEffects.Resurrect)
        {
            // Only a dead slot can be resurrected.
            if (wasAlive) return false;
            _alive = true;
            // Damage is cleared first so recalcStats yields the total; it is then set so health
            // equals power, but at least 1. Power 30 on a total of 200 gives statsRel.HP -170, and
            // a power above the total clamps to full health.
            statsRel.HP = 0;
            recalcStats();
            statsRel.HP = -_totalHealth + Mathf.Max(1f, power);
            recalcStats();
            setAlive();
            OnResurrected();
            if (BattleHandler.Instance != null) BattleHandler.Instance.callUnitRevived(this);
            // Resurrection returns before the common notifications and death check below.
            return true;
        }
        // Past this point only ShieldBuff gets through on a dead slot, and its case returns false
        // as well.
        if (!wasAlive && action.Effect != SkillEffects.ShieldBuff) return false;

        switch (action.Effect)
        {
            case SkillEffects.Damage:
            case SkillEffects.HpPercentage:
                // The power is a percentage of total health: 10 on a total of 300 becomes 30.
                if (action.Effect == SkillEffects.HpPercentage) power = _totalHealth * power / 100f;
                // Friendly HP-percentage actions heal instead of hurting and skip every roll.
                if (action.Effect == SkillEffects.HpPercentage && action.Relation == Relation.Friendly)
                {
                    delta = heal(power);
                    break;
                }
                if (!fromEffect && roll(statsActual.EvadeChance))
                {
                    flag |= SkillPerformFlag.Evaded;
                    break;
                }
                // A resistance of 1 or more (or 100 read as a percentage), or immunity, stops all
                // damage.
                float resistance = chance(isElemental(action) ? statsActual.ElementalResistance : statsActual.PhysicalResistance);
                if (resistance >= 1f || _isImmune)
                {
                    flag |= SkillPerformFlag.Resisted;
                    break;
                }
                // The crit roll uses the caster's chance minus this slot's critical resistance; a
                // crit multiplier of 1 or below falls back to double damage.
                if (!fromEffect && caster != null && roll(caster.statsActual.CritChance - statsActual.CriticalResistance))
                {
                    flag |= SkillPerformFlag.Crit;
                    power *= caster.statsActual.CritMultiplier > 1f ? caster.statsActual.CritMultiplier : 2f;
                }
                if (!fromEffect && roll(statsActual.BlockChance))
                {
                    flag |= SkillPerformFlag.Blocked;
                    power *= 0.5f;
                }
                // Armor is computed from both levels only when the caller passed no reduction and
                // the hit is direct.
                if (reduction <= 0 && !fromEffect && caster != null)
                {
                    reduction = statsActual.calcDamageReduction(caster._entity.Level, _entity.Level);
                }
                // Example: power 100, reduction 0.2 and resistance 0.25 give 60 damage, but never
                // more than the health left, so statsRel.HP cannot drop below minus the total.
                delta = -Mathf.Min(_activeHealth, power * (1f - Mathf.Clamp01(reduction)) * (1f - Mathf.Clamp01(resistance)));
                statsRel.HP += delta;
                break;
            case SkillEffects.Restore:
            case SkillEffects.HealOverTimeBuff:
            case SkillEffects.ShieldBuff:
                if (!wasAlive) return false;
                delta = heal(power);
                break;
            case SkillEffects.Increase:
            case SkillEffects.Decrease:
                // Armor reduction also scales stat changes; Decrease turns the power negative.
                delta = (action.Effect == SkillEffects.Decrease ? -power : power) * (1f - Mathf.Clamp01(reduction));
                // An effect's change replaces that action's entry in _effectStats; a direct change
                // goes into the stats passed by reference, which callers pass as statsRel.
                if (fromEffect)
                {
                    BattleStats s = BattleStats.zero;
                    s.add(action.Stats, delta);
                    _effectStats[action] = s;
                }
                else
                {
                    stats.add(action.Stats, delta);
                }
                break;
        }

        recalcStats();
        updateVisualStates();
        if (BattleHandler.Instance != null)
        {
            BattleHandler.Instance.callActionPerformed(caster, this, action, flag, delta);
            // Only a loss of health counts as damage; a stat decrease never does.
            if (delta < 0 && !isStatChange(action.Effect)) BattleHandler.Instance.callDamageReceived(caster, this, action, flag, delta);
        }
        if (delta < 0 && !isStatChange(action.Effect)) OnDamage(caster, action, delta, flag);
        // Death is raised only when a living slot reaches 0 health through this call.
        if (wasAlive && _activeHealth <= 0)
        {
            OnDeadth();
        }
        return true;
    }

    float heal(float power)
    {
        // Heals no more than the missing health: active 80 of 100 with power 50 heals 20.
        float delta = Mathf.Clamp(power, 0, _totalHealth - _activeHealth);
        statsRel.HP += delta;
        return delta;
    }

    // Applies one action to its targets: at once if it is instant, else as an effect on each target (applied now if immediate).
    // A conditional action waits for its condition. Returns the time the animations take.
    public static float applyActionForTargets(ApplyActionInfo info)
    {
        float dt = 0;
        Action action = info.action;
        if (action == null || info.targets == null) return dt;
        // A conditional action is only reported to BattleHandler here and applies nothing; the
        // call returns 0.
        if (action.HasCondition && info.applyConditions && !info.ignoreConditionCheck)
        {
            if (BattleHandler.Instance != null) BattleHandler.Instance.callConditianalActionAdded(info);
            return dt;
        }
        // Anything with a duration, a rate, or a persistent action becomes an effect on each
        // target instead of a one-off change.
        bool lasting = action.Duration != Duration.Instant || action.Rate != Rates.None || action is PersistentAction;
        foreach (BattleSlotBase target in info.targets)
        {
            if (target == null || target.IsEmpty) continue;
            // A None flag is replaced by Default for each target.
            SkillPerformFlag flag = info.flag == SkillPerformFlag.None ? SkillPerformFlag.Default : info.flag;
            if (lasting)
            {
                // With a caster the effect is built from it; without one, from the relation,
                // fraction and level stored in the info.
                Effect e = info.caster != null ? target.effects.addEffect(action, info.caster, target, ActionType.Persistent)
                    : target.effects.addEffect(action, info.casterRelation, info.casterFraction, info.casterLevel, target, ActionType.Persistent);
                e.owner = info.caster != null ? info.caster : target;
                e.previous = info.previous;
                if (info.conditionAction != null) e.isConditional = true;
                info.AddEffect(e);
                // The effect is only stored for later, unless it applies immediately, has a rate,
                // or comes from a persistent action.
                if (!action.ApplyEffectImmediate && action.Rate == Rates.None && !(action is PersistentAction)) continue;
                flag |= SkillPerformFlag.Effect;
                // An effect with no rate is marked as performed by this first application.
                e.performed = action.Rate == Rates.None;
            }
            bool wasAlive = target.Alive;
            // The target's statsRel is passed by reference so lasting changes land there; the
            // reduction of 0 lets applyAction compute armor itself.
            target.applyAction(action, info.caster, ref target.statsRel, ref flag, ref dt, info.isMainAction, 0);
            // The flags of all targets collect in info.flag, which the caller checks for an
            // evasion.
            info.flag |= flag;
            // OnDeathEnded is invoked by name after the death animation's length, and the caster
            // collects the target's experience.
            if (wasAlive && !target.Alive)
            {
                float death = target.startDeath();
                dt = Mathf.Max(dt, death);
                target.Invoke("OnDeathEnded", death);
                if (info.caster != null) info.caster.expCollected += target.exp;
                if (info.caster != null && BattleHandler.Instance != null) BattleHandler.Instance.callUnitKilled(info.caster, target);
            }
            else if (target.Alive && action.Effect == SkillEffects.Damage && (flag & SkillPerformFlag.Evaded) == 0)
            {
                // The hit animation plays only for Damage that was not evaded on a target still
                // alive.
                dt = Mathf.Max(dt, target.startGetHit());
            }
        }
        return dt;
    }

    // the slots an action of this kind may change at all
    public static BattleSlots refineSlotsByAction(BattleSlots slots, SkillEffects effect, SkillStats stats)
    {
        BattleSlots result = new BattleSlots();
        foreach (var s in slots)
        {
            if (s.IsEmpty) continue;
            // Resurrection may reach only dead slots; every other kind reaches only living ones.
            if (effect == SkillEffects.Resurrect ? !s.Alive : s.Alive) result.Append(s);
        }
        return result;
    }

    public static void pushCast(CasterActionSelectedTarget cast)
    {
        pendingCasts.Enqueue(cast);
    }

    // applies the casts pushed so far (not those they push in turn); returns the time they take
    public static float applyPushedCasts(BattleSlots characters)
    {
        float dt = 0;
        // The count is taken up front, so casts pushed while this loop runs wait for the next
        // call.
        int count = pendingCasts.Count;
        for (int i = 0; i < count; i++)
        {
            var c = pendingCasts.Dequeue();
            // A cast whose caster has died, or that has no target, is dropped.
            if (c.caster == null || !c.caster.Alive || c.selected == null) continue;
            BattleSlots targets = new BattleSlots();
            targets.Append(c.selected);
            ApplyActionInfo info = ApplyActionInfo.New(c.action, c.caster, targets, false, false, characters, null, c.caster._entity.Level, c.caster.Relation, c.caster.Fraction);
            // Marked as reflected on top of its own flags.
            info.flag = c.flag | SkillPerformFlag.Reflected;
            // The casts play together, so the time taken is the longest, not the sum.
            dt = Mathf.Max(dt, applyActionForTargets(info));
        }
        return dt;
    }

    // - - - TURNS - - -

    public void setMoved(bool value)
    {
        _moved = value;
    }

    public bool canMove()
    {
        // A slot may act when it is alive, has not moved this turn, has no cooldown left, has a
        // skill, and is not stunned.
        return Alive && !_moved && Cooldown <= 0 && ActiveSkill != null
            && effects.findEffects(SkillEffects.Stun, SkillStats.None).Count == 0;
    }

    public void decreaseCooldown()
    {
        // Never counts below 0 here.
        if (ActualCooldown > 0)
        {
            ActualCooldown--;
            setActualCooldown(Cooldown);
        }
    }

    public void resetCooldownRate(int rate)
    {
        // A negative rate means the active skill's own rate, which is at least 1.
        ActualCooldown = rate < 0 ? Rate : rate;
        setActualCooldown(Cooldown);
    }

    public void decreaseChargeCooldown()
    {
        // No countdown while dead, already charged, or without a super skill.
        if (!Alive || IsCharged || SuperSkill == null) return;
        ChargeCooldown--;
        if (BattleHandler.Instance != null) BattleHandler.Instance.callSkillChargeDecreased(this);
        if (ChargeCooldown <= 0)
        {
            IsCharged = true;
            OnSkillCharged();
        }
    }

    public void resetChargedState(bool performed)
    {
        IsCharged = false;
        CanApplyCharge = false;
        // The countdown restarts at the super skill's full rate.
        ChargeCooldown = SuperSkillRate;
        OnSkillUncharged(ChargeCooldown);
        if (BattleHandler.Instance != null) BattleHandler.Instance.callSkillUncharged(this, SuperSkill, performed);
    }

    public void setActiveTargets(BattleSlots targets)
    {
        // Copied, so later changes to the caller's list don't change this cast's targets.
        _activeTargets = targets != null ? targets.Copy() : new BattleSlots();
    }

    public void resetPreviousTargets()
    {
        _previousTargets = new BattleSlots();
    }

    public void reset()
    {
        if (_isSelected) setDeselected();
        setAsAOETarget(false);
        Action = null;
        setState(Alive ? BattleSlotStates.Default : BattleSlotStates.Dead);
    }

    // - - - A CAST - - -

    public virtual void performSkill(SkillInfo skillInfo, BattleSlots targets, BattleSlotBase selected)
    {
        // The skill and targets are saved because the rest of the cast runs after the attack
        // animation, through OnPrePerformMainStarted.
        _savedMainTarget = selected;
        _savedSkill = skillInfo;
        setActiveTargets(targets);
        setMoved(true);
        resetPreviousTargets();
        BattleHandler.Instance.callSkillPerformStarted(this, _savedMainTarget, _savedSkill);
        // Invoke calls the method by name after the time startAttack returns.
        Invoke("OnPrePerformMainStarted", startAttack());
    }

    // the main action on the chosen targets, then each other action on its own targets, then what they pushed
    public void OnPrePerformMainStarted()
    {
        SkillInfo skill = _savedSkill;
        // With a controller every non-empty slot can be affected; without one, only the chosen
        // targets.
        BattleSlots characters = BattleController.Instance != null ? BattleController.Instance.AllSlots.AllNotEmpty() : _activeTargets.Copy();
        float dt = 0;
        if (skill != null && skill.mainAction != null)
        {
            Action main = skill.mainAction;
            main.importActionDerivedData(skill);
            BattleHandler.Instance.callMainActionStarted(this, _savedMainTarget, skill, main);
            if (!string.IsNullOrEmpty(main.trail) && BattleController.Instance != null)
            {
                // Each trail's time counts towards the time the cast takes.
                foreach (var t in _activeTargets) dt = Mathf.Max(dt, BattleController.Instance.SpawnTrail(t, main.trail));
            }
            ApplyActionInfo info = ApplyActionInfo.New(main, this, _activeTargets, true, true, characters, _previousTargets, _entity.Level, Relation, Fraction, skill);
            dt = Mathf.Max(dt, applyActionForTargets(info));
            // A miss is reported if any target evaded the main action.
            if ((info.flag & SkillPerformFlag.Evaded) != 0 && _savedMainTarget != null) BattleHandler.Instance.callSkillMissed(this, _savedMainTarget, skill);
            foreach (var t in _activeTargets) BattleHandler.Instance.callMainActionAppliedOnTarget(this, t, skill, main);
            BattleHandler.Instance.callMainActionApplied(this, _savedMainTarget, skill, main);
            // The following actions see the main action's targets as the previous ones.
            _previousTargets = _activeTargets.Copy();
            // Starts at 1, so the first entry of Actions is not applied by this loop.
            for (int i = 1; i < skill.Actions.Count; i++)
            {
                Action action = skill.Actions[i];
                action.importActionDerivedData(skill);
                // Each later action finds its own targets, relative to the main target.
                BattleSlots targets = characters.FindAffectedTargets(this, action, _savedMainTarget, false);
                dt = Mathf.Max(dt, applyActionForTargets(ApplyActionInfo.New(action, this, targets, false, true, characters, _previousTargets, _entity.Level, Relation, Fraction, skill)));
                BattleHandler.Instance.callSecondaryActionApplied(this, _savedMainTarget, skill, action);
            }
        }
        // Casts pushed during this cast play after all its actions.
        dt = Mathf.Max(dt, applyPushedCasts(characters));
        Invoke("OnPerformSkillEnded", dt);
    }

    public virtual void OnPerformSkillEnded()
    {
        // The cooldown restarts at the active skill's rate.
        resetCooldownRate(-1);
        BattleHandler.Instance.callSkillPerformed(this, _savedMainTarget, _savedSkill);
    }

    // a touch on the slot: a slot marked for the selected item or caster becomes its target, else a unit of the player that can move becomes the caster
    public void OnTouchEnded(Vector2 position)
    {
        BattleController c = BattleController.Instance;
        if (c == null || IsEmpty || !getInput()) return;
        BattlePanelUnitInfo.LastSelectedUnit = this;
        // A slot marked for the selected item takes the item first; otherwise a slot marked for
        // the selected caster's action becomes its target; otherwise a friendly slot that can act
        // becomes the caster.
        if (c.SelectedItem != null && (State == BattleSlotStates.SelectedWithAction || State == BattleSlotStates.DeadWithAction)) c.SelectItemTarget(this);
        else if (c.SelectedSlot != null && Action != null && Action.caster == c.SelectedSlot) c.SelectTarget(this);
        else if (Relation == Relation.Friendly && canMove()) c.SelectCaster(this);
    }

    // - - - LIFE - - -

    public virtual void OnDeadth()
    {
        // Losing the charge here means a revived unit starts without it.
        _alive = false;
        IsCharged = false;
        setState(BattleSlotStates.Dead);
        if (BattleHandler.Instance != null) BattleHandler.Instance.callUnitDied(this);
    }

    public virtual void OnDeathEnded()
    {
        setDead();
    }

    public virtual void OnResurrected()
    {
        // Back to the default state after a short delay, through Invoke.
        Invoke("OnResurrectEnded", 0.01f);
    }

    public virtual void OnResurrectEnded()
    {
        setState(BattleSlotStates.Default);
    }

    public virtual void setDead()
    {
        _alive = false;
        // Sets State directly and leaves Action unchanged, unlike setState.
        State = BattleSlotStates.Dead;
    }

    public virtual void setAlive()
    {
        // An empty slot stays dead.
        _alive = !IsEmpty;
    }

    public virtual void OnDamage(BattleSlotBase caster, Action action, float value, SkillPerformFlag flag)
    {
    }

    // - - - WHAT THE SLOT SHOWS (the kinds of slot draw it) - - -

    public virtual void setState(BattleSlotStates newState, ActionDescriptor newAction = null)
    {
        // Action is replaced as well, and becomes null when none is given.
        State = newState;
        Action = newAction;
    }

    public virtual void setSelected()
    {
        _isSelected = true;
        setState(BattleSlotStates.Selected);
    }

    public virtual void setDeselected()
    {
        _isSelected = false;
        setState(BattleSlotStates.Default);
    }

    public virtual void setAsAOETarget(bool value) { }
    public virtual void OnIsRootedChanged(bool isNowRooted) { }
    public virtual void OnIsImmuneChanged(bool isNowImmune) { }
    public virtual bool hitTest(Vector2 position) { return false; }
    public virtual void setSkin(string value) { }
    public virtual void setSkill(int skillIndex, SkillInfo value) { }
    public virtual void addEffect(Effect effect) { }
    public virtual void updateSkill() { }
    public virtual void setInput(bool inputActive) { _inputActive = inputActive; }

    // whether the slot takes touches: its skin's touch receiver if it has one
    public bool getInput()
    {
        // A touch receiver in the skin decides, and _inputActive is used only without one.
        ITouchable2D touch = GetComponentInChildren<ITouchable2D>();
        return touch ? touch.enabled : _inputActive;
    }
    public virtual void setActualCooldown(int value) { }
    public virtual void setActualLife(float value) { _activeHealth = value; }
    public void setTotalLife(float value) { _totalHealth = value; }
    public virtual void startIdle() { }
    public virtual float startAttack() { return 0; }
    public virtual float startGetHit() { return 0; }
    public virtual float startDeath() { return 0; }
    public virtual void OnSkillCharged() { updateSkill(); if (BattleHandler.Instance != null) BattleHandler.Instance.callSkillCharged(this, SuperSkill); }
    public virtual void OnSkillUncharged(int cooldown) { updateSkill(); }
}
