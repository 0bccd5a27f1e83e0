/*
 * Rebuilds and keeps the live stats of a fixed array of battle slots, working from saved unit info
 * and the player's persistent actions. calcStats initializes every matching slot, then sets up
 * perks and equipment, then applies global effects, then restores alive or dead state, and finally
 * refreshes effects; each pass needs the whole result set from the pass before. consumeItem and
 * applyTrap push a skill's actions onto the slots and stamp the resulting persistent effects with
 * the skill's icon and text. collectUnits writes slot state back into a UnitInfoList. On a five
 * second fixed-step timer, finished effects are dropped and OnRealtimeEffectEnded is raised for
 * each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;
using Slots = Saga.Common.Slots;
using SlotStates = Saga.Common.SlotStates;
using SkillStats = Saga.Common.SkillStats;
using SkillTypes = Saga.Common.SkillTypes;
using Random = UnityEngine.Random;

public class BattleStatsCalculator : MonoBehaviour {
    /// <summary>
    /// Several loops enumerate this array as BattleSlotUnit, so an element of another
    /// BattleSlotBase subtype would throw InvalidCastException there.
    /// </summary>
    public BattleSlotBase[] units;

    /// <summary>
    /// Fixed-step seconds since the last realtime sweep, checked against time, the sweep period in
    /// seconds.
    /// </summary>
    float timeElapsed = 0;
    float time = 5;

    /// <summary>
    /// Raised only through the notify methods below; the class itself raises only
    /// OnRealtimeEffectEnded, from updateRealtimeEffects.
    /// </summary>
    public event RealtimeEffectCallback OnRealtimeEffectEnded;
    public event RealtimeEffectCallback OnRealtimeEffectUpdated;
    public event RealtimeEffectCallback OnRealtimeEffectStarted;

    // STATIC

    public static BattleStatsCalculator FindInScene(GameObject units = null) {
        // Without a given object, the lookup is by the scene object name "units_calc"; null comes
        // back when no such object exists.
        if (units == null) {
            units = GameObject.Find("units_calc");
        }
        if (units == null) {
            return null;
        }
        return units.GetComponent<BattleStatsCalculator>();
    }

    /// <summary>
    /// Falls back to instantiating the same-named prefab from Resources. Only a newly created
    /// calculator is seeded through calcStats with an empty action list; one that already exists is
    /// returned as it is, even when unitInfoList is given.
    /// </summary>
    public static BattleStatsCalculator FindInSceneOrAdd(GameObject units = null, UnitInfoList unitInfoList = null) {
        var calc = BattleStatsCalculator.FindInScene(units);
        if (calc == null) {
            units = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("units_calc"));
            if (units) {
                calc = units.GetComponent<BattleStatsCalculator>();

                if (unitInfoList != null) {
                    calc.calcStats(unitInfoList, new PersistentActionList());
                }
            }
        }
        return calc;
    }

    // - - -

    public BattleSlots Slots {
        // A new BattleSlots is built on every access, so callers that need a stable set should
        // keep the result.
        get {
            BattleSlots result = new BattleSlots();
            foreach (BattleSlotUnit i in units) {
                result.Append(i);
            }
            return result;
        }
    }

    void Awake() {
        timeElapsed = 0;
    }
    void OnDestroy() {
    }

    void FixedUpdate() {
        timeElapsed += Time.fixedDeltaTime;
        // The overshoot past time is thrown away rather than carried over, so sweeps come slightly
        // more than five seconds apart.
        if (timeElapsed > time) {
            timeElapsed = 0;
            updateRealtimeEffects();
        }
    }

    // - - - GLOBAL CALCULATIONS - - - 

    public BattleSlots calcStats(UnitInfoList unitInfoList, PersistentActionList actions) {
        GameConsole.LogWarning("WILL RE-INITIALIZE UNITS WITH UNIT INFOs AND PLAYER PERSISTENT EFFECTs...");
        GameConsole.LogWarning("AFTER WICH ANY EFFECTS NOT SAVED IN THEIR UNIT INFOs WILL BE REMOVED - PERMENENTLY!");

        // Units with no matching info are left out of result and are not re-initialized, so the
        // later passes skip them.
        BattleSlots result = new BattleSlots();

        Dictionary<Slots, bool> isAlive = new Dictionary<Slots, bool>();

        foreach (BattleSlotUnit unit in units) {
            var entity = unitInfoList.findUnitWithSlot(unit.Slot);
            if (entity != null) {
                // The alive flag is captured before Initialize and reapplied last, after perks and
                // effects. Every slot in result has an entry, so the lookup further down always
                // finds its key.
                isAlive[unit.Slot] = entity.IsAlive;
                unit.Initialize(entity, BalanceAsset.Instance);
                result.Append(unit);
            } else {
                GameConsole.LogWarning("CALC STATS: UNIT INFO LIST DOESN't HAVE " + unit.Slot);
            }
        }

        //init perks 
        foreach (BattleSlotBase slot in result) {
            // Perks and equipment receive the full result, so this pass can only start once every
            // unit is initialized.
            slot.inintializePerksAndEquippment(result);
        }

        foreach (BattleSlotBase slot in result) {
            // Global effects run after perks, so each slot already has its perk and equipment
            // state set up.
            slot.applyGlobalEffects(result, actions);
        }

        foreach (BattleSlotBase slot in result) {
            if (isAlive[slot.Slot]) {
                slot.setAlive();
            } else {
                slot.setDead();
            }
        }

        //update effects
        updateEffects(result);

        return result;
    }

    /*
        Only calculate accouning for a single unit really... 
        Useful for skill preview. Nothing else!
    */
    public BattleSlotBase calcStatsSingle(UnitInfo unitInfo) {
        // Always reuses units[0]. A null unitInfo leaves result empty, and that slot comes back in
        // whatever state it had before.
        BattleSlots result = new BattleSlots();

        BattleSlotBase slot = units[0];
        if (unitInfo != null) {
            slot.Initialize(unitInfo, BalanceAsset.Instance);
            result.Append(slot);
        }

        //init equippment and perks
        foreach (BattleSlotBase slotbase in result) {
            if (slotbase.Alive) {
                slotbase.inintializePerksAndEquippment(result);
            }
        }

        //update effects
        updateEffects(result);

        return slot;
    }

    // - - - EFFECTS - - -

    public void updateEffects(BattleSlots characters = null) {
        if (characters == null) {
            characters = Slots.Copy();
        }
        foreach (var unit in units) {
            if (unit.Initialized) {
            // characters is the set of other slots the update works against; only slots already
            // initialized are updated.
            unit.effects.updateEffect(unit, characters, false, true, false);
            }
        }
    }

    public BattleSlotBase consumeItem(Slots unitSlot, InventoryItemInfo itemInfo) {
        BattleSlots allslots = new BattleSlots();
        foreach (BattleSlotUnit unit in units) {
            allslots.Append(unit);
        }

        // allslots serves as the context for the action, while slots holds only the consuming
        // unit, which is both the caster and the sole target.
        BattleSlotBase slot = allslots.AtSlot(unitSlot);

        GameConsole.LogWarningFormat("CONSUMING ITEM: {0} ON {1}", LocalLang.findTextWithStringId(itemInfo.name), slot.Title);

        BattleSlots slots = new BattleSlots();
        slots.Add(slot);

        BattleSlots targets = new BattleSlots();

        GameConsole.LogWarningFormat("APPLYING SKILL: {0}", LocalLang.findTextWithStringId(itemInfo.skillInfo.Name));
        // These assignments change the item's own skill info, so later logs and effects carry the
        // item's name, description and icon, not the skill's.
        itemInfo.skillInfo.Name = itemInfo.name;
        itemInfo.skillInfo.Description = itemInfo.description;
        itemInfo.skillInfo.Icon = itemInfo.icon;

        foreach (Action action in itemInfo.skillInfo.Actions) {
            action.importActionDerivedData(itemInfo.skillInfo);

            ApplyActionInfo applyInfo = ApplyActionInfo.New(action, slot, slots, false, false, allslots, targets, slot.Entity.Level, slot.Relation, slot.Entity.Fraction, itemInfo.skillInfo);
            BattleSlotBase.applyActionForTargets(applyInfo);

            if (applyInfo.effects != null) {
                foreach (var effect in applyInfo.effects) {

                    // Stamping persistent effects with the item's identity means collectUnits
                    // later saves them under the item's title.
                    if (effect.action.AsPersistentAction != null) {
                        effect.action.AsPersistentAction.PersistentIcon = itemInfo.icon;
                        effect.action.AsPersistentAction.PersistentTitleId = itemInfo.name;
                        effect.action.AsPersistentAction.PersistentDescriptionId = itemInfo.description;
                    }

                    GameConsole.LogWarningFormat("APPLIED EFFECT ACTION: {0}\n{1}"
                                                 , LocalLang.findTextWithStringId(effect.action.getTitleId())
                                                 , effect.action.ToString()
                                                 );

                }
            }
        }

        updateEffects(allslots);

        return slot;
    }

    // - - - HELPERS - - -

    public void collectUnits(BattleSlots slots, ref UnitInfoList units) {
        if (units == null) {
            units = new UnitInfoList();
        }

        foreach (var slot in slots) {
            // Units are matched by UnitID; slots with no Entity find no match and are skipped
            // entirely.
            UnitInfo unitInList = units.Find(x => (slot.Entity != null && x.UnitID == slot.Entity.UnitID));

            if (unitInList == null && slot.Entity != null) {
                // A missing unit is added by reference to the slot's own Entity, so the changes
                // below also change that entity.
                unitInList = slot.Entity; //add unit info
                units.Add(unitInList);
            }

            if (unitInList != null) {
                unitInList.Slot = slot.Slot;
                // Stats is replaced by a list holding only HP, taken from statsRel; any other
                // saved stat values are dropped.
                unitInList.Stats = new PersistentStatList();
                unitInList.Stats.setStatValue(SkillStats.HP, slot.statsRel.HP);
                unitInList.IsAlive = slot.Alive;
                unitInList.Actions = new PersistentActionList();

                foreach (Effect activeEffect in slot.effects) {
                    // Only persistent effects survive into Actions; every other active effect is
                    // lost once saved.
                    if (activeEffect.action.Type == SkillTypes.PERSISTENT_POSITIVE || activeEffect.action.Type == SkillTypes.PERSISTENT_NEGATIVE) {
                        PersistentAction action = activeEffect.action as PersistentAction;
                        if (action != null) {

                            action.setSmallIcon(activeEffect.action.getSmallIcon());
                            action.PersistentTitleId = activeEffect.action.getTitleId();
                            action.PersistentDescriptionId = activeEffect.action.getDescriptionId();

                            unitInList.Actions.Add(action); //add effects
                        }
                    }
                }
            }
        }
    }

    public BattleSlots applyTrap(SkillInfo skill) {
        BattleSlots result = new BattleSlots();
        BattleSlots all = new BattleSlots();

        foreach (var unit in units) {
            all.Append(unit);
        }

        foreach (Action action in skill.Actions) {

            // Each action picks its own targets from all slots, first by effect and stats, then by
            // target mask, with Relation.ENEMY given as the caster's side.
            BattleSlots targets = BattleSlotBase.refineSlotsByAction(all, action.Effect, action.Stats);

            targets = targets.WithTarget(action.Target, Relation.ENEMY, action.Relation, Fractions.ALL, Saga.Common.Slots.NONE, null, null);

            // The random bit is tested by masking, so it also counts when combined with other
            // Target flags.
            if ((int)(action.Target & Target.RANDOM) == (int)Target.RANDOM) {
                targets = targets.Random();
                GameConsole.Log("RANDOMIZE : " + targets.ToString());
            }

            // A trap has no caster, so it applies with a null slot, level 1 and Relation.ALL and
            // Fractions.ALL.
            ApplyActionInfo applyInfo = ApplyActionInfo.New(action, null, targets, false, true, all, null, 1, Relation.ALL, Fractions.ALL, skill);
            BattleSlotBase.applyActionForTargets(applyInfo);

            // result collects the targets of every action in order, for the caller.
            result.Append(targets);

            if (applyInfo.effects != null) {
                foreach (var effect in applyInfo.effects) { //a kind of effect.setSkill
                    effect.action.importActionDerivedData(skill);

                    if (effect.action.AsPersistentAction != null) { //set title for detection
                        effect.action.AsPersistentAction.PersistentIcon = skill.Icon;
                        effect.action.AsPersistentAction.PersistentTitleId = skill.Name;
                        effect.action.AsPersistentAction.PersistentDescriptionId = skill.Description;
                    }

                }
            }
        }

        updateEffects(all);

        return result;
    }

    public static void applyPlayerEffects(PersistentActionList Actions, SkillInfo aSkill) {
        GameConsole.Log("-->Applying player global effects...");

        GameConsole.Log("Removing old WEAK STAT effects...");
        // Entries saved earlier under this skill's name are removed first, so applying the same
        // skill again replaces its actions instead of stacking them.
        Actions.RemoveAll(x => x.PersistentTitleId == aSkill.Name);

        // add or update, if present
        foreach (var action in aSkill.Actions) {

            // apply
            PersistentAction persistentAction = new PersistentAction();
            // A fresh PersistentAction is parsed from the action's string form and stamped with
            // the server time of application.
            persistentAction.Parse(action.ToString());
            persistentAction.AppliedOn = PlayerInfo.GetServerTime();

            persistentAction.PersistentTitleId = aSkill.Name;
            persistentAction.PersistentDescriptionId = aSkill.Description;
            persistentAction.PersistentIcon = aSkill.Icon;

            Actions.Add(persistentAction);

            GameConsole.Log("----Added persistent action: " + persistentAction);
        }

        GameConsole.Log("<--Applying player global effects");
    }

    public static void applyPlayerReviveUnits(UnitInfoList list) {
        foreach (var unit in list) {
            if (!unit.IsAlive) {
                unit.IsAlive = true;
                // Dropping the saved HP entry keeps a revived unit from coming back with the HP
                // value stored from its death.
                unit.Stats.removeStat(SkillStats.HP);
            }
        }
    }

    public static void applyPlayerRemoveDebuffs(UnitInfoList list) {
        foreach (var unit in list) {
            // Only PERSISTENT_NEGATIVE actions are removed; positive persistent actions are kept.
            unit.Actions.RemoveAll(paction => paction.Type == SkillTypes.PERSISTENT_NEGATIVE);
        }
    }

    public void updateRealtimeEffects() {

        if (units == null) {
            return;
        }

        foreach (var slot in units) {

            if (slot == null) {
                continue;
            }
            if (slot.effects == null) {
                continue;
            }

            // Finished effects are gathered first and removed afterwards, so slot.effects is never
            // changed while it is being enumerated.
            EffectList toBeRemoved = new EffectList();
            foreach (var effect in slot.effects) {
                if (effect.Finished) {
                    toBeRemoved.Add(effect);
                }
            }

            foreach (var remove in toBeRemoved) {
                // removeEffect is passed the effect's own slot field, not the loop's slot.
                slot.effects.removeEffect(remove, remove.slot);
                notifyEffectRemoved(slot, remove);
            }
        }
    }

    public void notifyEffectAdded(BattleSlotBase slot, Effect effect) {
        // Checking for null first keeps an event with no subscribers from throwing
        // NullReferenceException; the same check guards the two methods below.
        if (this.OnRealtimeEffectStarted != null) {
            this.OnRealtimeEffectStarted(slot, effect);
        }
    }

    public void notifyEffectRemoved(BattleSlotBase slot, Effect effect) {
        if (this.OnRealtimeEffectEnded != null) {
            this.OnRealtimeEffectEnded(slot, effect);
        }
    }

    public void notifyEffectUpdated(BattleSlotBase slot, Effect effect) {
        if (this.OnRealtimeEffectUpdated != null) {
            this.OnRealtimeEffectUpdated(slot, effect);
        }
    }
}
