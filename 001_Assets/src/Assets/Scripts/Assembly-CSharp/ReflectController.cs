/*
 * Turns Reflect effects into counter-casts. Awake subscribes to battle damage. For each Reflect
 * effect on the damaged slot, it builds a single-target reactive copy of the incoming action and
 * queues it as a cast from the target back at the caster. When the effect's power is a ratio, the
 * reflected power comes from the damage taken.
 */
using UnityEngine;
using Saga.Database.Entities;
using Saga.Common;

public class ReflectController : MonoBehaviour
{
    void Awake()
    {
        BattleHandler.Instance.OnDamageReceived += Instance_OnDamageReceived;
    }

    SkillPower createPowerForReflect(SkillPower p, float value)
    {
        // Ratio power becomes a fixed share of the absolute damage, e.g. ratio 0.5 and damage -40
        // give fixedValue 20; other power is cloned unchanged.
        if(p.isRatio)
        {
            return new SkillPower() {
                fixedValue = Mathf.Abs(value) * p.fixedValue,
                spreadRange = p.spreadRange,
                isFixed = true,
                isRatio = false
            };
        }
        else
        {
            return p.Clone<SkillPower>();
        }
    }

    void Instance_OnDamageReceived(BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power) {
        // No reflection happens for self-damage, for damage from an action whose own effect is
        // Reflect, or for zero damage.
        if(caster == target)
            return;

        if(action.Effect == SkillEffects.Reflect)
            return;

        if(power == 0)
            return;

            
        foreach(Effect eff in target.effects)
        {
            Action action2 = null;
            if(eff.action.Effect == SkillEffects.Reflect)
            {
                action2 = action.Copy(false, Targets.Single);
                action2.Type = SkillTypes.BattleCommand;
                action2.SubType = SkillSubTypes.ReactiveSkill;
                // The cast is marked Self when both slots share a relation and Enemy otherwise,
                // and the target filter below relies on this.
                action2.Relation = target.Relation == caster.Relation ? Relation.Self : Relation.Enemy;
                action2.Power = createPowerForReflect(eff.action.Power, power);
                if(action2 != null)
                {
                    // An immediate-apply Reflect effect skips any action that has a duration and
                    // moves on to the next effect.
                    if(eff.action.ApplyEffectImmediate == true && action.HasDuration == true)
                    {
                        GameConsole.LogFormat("IMMEDIATE & HASDURATION -> Skipping REFLECT\nby {0}\non {1}\n{2}", target.Title, caster.Title, action.ToString());
                        continue;
                    }
                    else
                    {
                        var targets = new BattleSlots();
                        targets.Append(caster);
                        targets = targets.WithRelation(target.Relation, action2.Relation);
                        if(targets.Count > 0)
                        {
                            GameConsole.LogFormat("Aplying REFLECT\nby {0}\non {1}\n{2}", target.Title, caster.Title, action2.ToString());
                            BattleSlotBase.pushCast(BattleSlotBase.CasterActionSelectedTarget.New(target, caster, action2, SkillPerformFlag.Default));
                        }
                        else
                        {
                            GameConsole.LogFormat("NO TARGETS -> Skipping REFLECT\nby {0}\non {1}\n{2}", target.Title, caster.Title, action.ToString());
                            GameConsole.LogFormat("CASTER: {0} TARGET: {1} ACTION: {2}", caster.Title, target.Title, action.Relation);
                            // Returning here instead of continuing stops all further Reflect
                            // effects on this target.
                            return;
                        }
                    }
                }
            }
        }
    }
}
