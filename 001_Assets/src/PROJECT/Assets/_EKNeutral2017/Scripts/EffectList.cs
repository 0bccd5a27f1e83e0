/*
 * Holds the battle effects on one unit and lets callers add, query, reorder, remove and advance
 * them each turn. Adding through addEffect and removing through removeEffect notify
 * BattleHandler.Instance, while clearNotPermanent and clearAll drop entries with no notification.
 * updateEffect walks a snapshot of the list and hands each entry to updateSingleEffect. That
 * method picks the affected slots, counts down the effect's rate and duration counters, and then
 * either applies the effect through applyEffect and applyEffectForTarget or removes it and has the
 * targets recompute their stats. The static debug flag gates the diagnostic logging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

public class EffectList : List<Effect>
{
	public EffectList() : base()
	{
		
	}

    /// <summary>
    /// Shared by every list. When true, it turns on the Debug.Log output in the lookup and update
    /// methods.
    /// </summary>
    public static bool debug = false;

    /// <summary>
    /// Returns a new list with StatBuff, HealOverTimeBuff and ShieldBuff effects first and all
    /// other effects after them. Each group keeps its original relative order, and this list is not
    /// changed.
    /// </summary>
    public EffectList positiveFirst()
    {
        EffectList negative = new EffectList();
        EffectList positive = new EffectList();
        EffectList result = new EffectList();
        foreach(var e in this)
        {
            switch(e.action.Effect)
            {
                case SkillEffects.StatBuff:
                case SkillEffects.HealOverTimeBuff:
                case SkillEffects.ShieldBuff:
                    positive.Add(e);
                    break;
                default:
                    negative.Add(e);
                    break;
            }        
        }

        result.AddRange(positive);
        result.AddRange(negative);
        return result;
    }


    /// <summary>
    /// Same split as positiveFirst, but non-passive effects are left out entirely. For example,
    /// [passive StatDecrease, active StatBuff, passive ShieldBuff] becomes [ShieldBuff,
    /// StatDecrease].
    /// </summary>
    public EffectList passivePositiveFirst()
    {
        EffectList negative = new EffectList();
        EffectList positive = new EffectList();
        EffectList result = new EffectList();
        foreach(var e in this)
        {
            if (e.action.IsPassive)
            {
                switch(e.action.Effect)
                {
                    case SkillEffects.StatBuff:
                    case SkillEffects.HealOverTimeBuff:
                    case SkillEffects.ShieldBuff:
                        positive.Add(e);
                        break;
                    default:
                        negative.Add(e);
                        break;
                }
            }
        }

        result.AddRange(positive);
        result.AddRange(negative);
        return result;
    }

	public Effect addEffect(Action action, BattleSlotBase caster, BattleSlotBase target, ActionType type)
	{
		Effect e = new Effect(action, caster, target, type);
		// The add happens before the notification, so handlers of callEffectAdded already see the
		// effect in this list.
		Add(e);
		BattleHandler.Instance.callEffectAdded(e, target);
        return e;
	}

	/// <summary>
	/// Casterless variant: the effect gets a null caster and stores the caster's level, relation
	/// and fraction instead. Because of this, updateSingleEffect later picks targets through
	/// WithTargetAndSelected rather than FindAffectedTargets.
	/// </summary>
	public Effect addEffect(Action action, Relation casterRelation, Fractions casterFraction, int casterLevel, BattleSlotBase target, ActionType type)
	{
		Effect e = new Effect(action, null, target, type, casterLevel, casterRelation, casterFraction);
		Add(e);
		BattleHandler.Instance.callEffectAdded(e, target);
		return e;
	}

	/// <summary>
	/// Passing SkillStats.None matches any stat. The result is always a new list, which is empty
	/// when nothing matches.
	/// </summary>
	public EffectList findEffects(SkillEffects effect, SkillStats stat)
	{
		EffectList resultEffects = new EffectList();
		
		foreach(Effect e in this)
		{
			if(e.action.Effect == effect)
			{
				if(e.action.Stats == stat || stat == SkillStats.None)
				{
					resultEffects.Add(e);
				}
			}
		}
		
		return resultEffects;
	}

    public Effect findEffect(Action action)
    {
        return null;
    }

	/// <summary>
	/// Returns the first effect that has an enabled caster with the same UnitID and the same
	/// Effect, Stats, condition count, title id and Rate as the action. With debug on, the nested
	/// else branches log the first check that failed for each entry. A null caster or caster entity
	/// returns null without scanning.
	/// </summary>
	public Effect findEffect(Action action, BattleSlotBase caster)
	{
		if(caster != null && caster.Entity != null)
		{

			foreach(Effect e in this)
			{
				// Entries added through the casterless addEffect overload fail here, so they can
				// never be found by this method.
				if(e.caster)
				{
					if(e.caster.enabled)
					{
						if(e.caster.Entity.UnitID == caster.Entity.UnitID)
						{
							if(e.action.Effect == action.Effect)
							{
								if(e.action.Stats == action.Stats)
								{
									if(e.action.Conditions.Count == action.Conditions.Count)
									{
										if(e.action.getTitleId() == action.getTitleId())
										{
											if(e.action.Rate == action.Rate)
											{
												return e;
											}else{
												if(debug)
													Debug.LogErrorFormat("Find effect {0} - NULL - DIFFERENT RATE {1}/{2}", e.Title, e.action.Rate, action.Rate);
											}
										}else{
											if(debug)
												Debug.LogErrorFormat("Find effect {0} - NULL - DIFFERENT TITLE ID {1}/{2}", e.Title, e.action.getTitleId(), action.getTitleId());
										}
									}else{
										if(debug)
											Debug.LogErrorFormat("Find effect {0} - NULL - DIFFERENT CONDITIONS {1}/{2}", e.Title, e.action.Conditions.Count, action.Conditions.Count);
									}
								}else{
									if(debug)
										Debug.LogErrorFormat("Find effect {0} - NULL - DIFFERENT STAT {1}/{2}", e.Title, e.action.Stats, action.Stats);
								}
							}else{
								if(debug)
									Debug.LogErrorFormat("Find effect {0} - NULL - DIFFERENT EFFECT {1}/{2}", e.Title, e.action.Effect, action.Effect);
							}
						}else{
							if(debug)
								Debug.LogErrorFormat("Find effect {0} - NULL - DIFFERENT CASTER", e.Title);
						}
					}else{
						if(debug)
							Debug.LogErrorFormat("Find effect {0} - NULL - CASTER NOT ENABLED", e.Title);
					}
				}else{
					if(debug)
						Debug.LogErrorFormat("Find effect {0} - NULL - NO CASTER", e.Title);
				}
			}
		}else{
			if(debug)
				Debug.LogErrorFormat("Find effect {0} - DOESN'T HAVE A CASTER!", LocalLang.findTextWithStringId(action.getTitleId()));
		}

		return null;
	}

	/// <summary>
	/// Only BaseBuff entries are considered. A match needs the same effect, stat and title id, and
	/// the caster does not take part in the comparison.
	/// </summary>
	public Effect findBoostEffect(Action action, BattleSlotBase caster)
	{
		foreach(Effect e in this)
		{
			if(e.action.Type == SkillTypes.BaseBuff && e.action.Effect == action.Effect && e.action.Stats == action.Stats
				&& e.action.getTitleId() == action.getTitleId())
			{
				return e;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Unlike findEffects, SkillStats.None is not a wildcard here: the stat must match exactly.
	/// </summary>
	public bool hasEffect(SkillEffects effect, SkillStats stat)
	{
		foreach(Effect e in this)
		{
			if(e.action.Effect == effect)
			{
				if(e.action.Stats == stat)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	public bool hasEffect(SkillSubTypes type)
	{
		foreach(Effect e in this)
		{
			if(e.action.SubType == type)
			{
			return true;
			}
		}

		return false;
	}

	public bool hasEffect(SkillEffects effect)
	{
		foreach(Effect e in this)
		{
				if(e.action.Effect == effect)
			{
    			return true;
			}
		}

		return false;
	}

	/// <summary>
	/// A match needs only the same Type, Effect and number of conditions; stats, rate and caster
	/// are not compared. A null action gives false.
	/// </summary>
	public bool hasEffect(Action action)
	{
        if (action != null)
        {
			foreach (Effect e in this) {
				if(e.action.Type == action.Type) {
					if(e.action.Effect == action.Effect) {
						if(e.action.Conditions.Count == action.Conditions.Count) {
							return true;
						}
					}
				}
			}
        }

		return false;
	}
	
	public void removeEffect(Effect effect, BattleSlotBase target)
	{
        GameConsole.Log("Effect " + effect.action.Title + " removed!");
		
		// If the effect is not in the list, Remove just returns false, and the callbacks below
		// still fire.
		Remove(effect);

		if(target)
		{
			target.OnEffectRemoved(effect);
		}

		// This runs even when target is null, so listeners are told about every removal.
		BattleHandler.Instance.callEffectRemoved(effect, target);
	}

	public void clearNotPermanent()
	{
		// Iterates over a copy because removing from the list inside its own foreach would throw
		// InvalidOperationException. Permanent effects and effects whose action has conditions
		// survive. No removal callbacks fire.
		List<Effect> effs = new List<Effect>(this);
		foreach(var e in effs)
		{
			if(!e.isPermanent && !e.action.HasCondition)
			{
				Remove(e);
			}
		}
	}

    public void clearAll()
    {
        List<Effect> effs = new List<Effect>(this);
        foreach (var e in effs)
        {
            Remove(e);
        }
    }

	public void updateSingleEffect(Effect effect, BattleSlotBase selected, BattleSlots characters, bool canUpdateCooldown, bool canApply, bool canApplyConditions, BattleSlots allowedTargets = null)
	{
        BattleSlots affectedTargets = null;
        // Effects with a live caster resolve targets from their owner. Casterless ones use the
        // relation, fraction and previous data stored when they were added.
        if (effect.caster)
        {
            affectedTargets = characters.FindAffectedTargets(effect.owner, effect.action, selected, true);
        }
        else
        {
            affectedTargets = characters.WithTargetAndSelected(effect.action.Target, effect.casterRelation, effect.action.Relation, effect.casterFractions, Slots.None, selected, effect.previous);
        }

        // Keeps only the affected slots that also appear in allowedTargets, in their original
        // order. updateEffect never passes this argument, so there it stays null and no filtering
        // happens.
        if (allowedTargets != null) {
            BattleSlots affectedTargetsCopy = affectedTargets.Copy ();
            affectedTargets.Clear ();
            foreach (BattleSlotBase slot in affectedTargetsCopy) {
                if (allowedTargets.Contains (slot)) {
                    affectedTargets.Append (slot);
                }
            }
        }

		// A finished realtime effect is removed whatever its duration type. A finished turn-based
		// effect is removed here only when it is WhileActive; otherwise control falls through to
		// the normal turn logic.
		if(effect.Finished)
		{
			if(effect.isRealtime)
			{
				GameConsole.Log("Effect " + effect.action.ToString() 
					+ "\nStart: " + effect.start.ToLongTimeString() 
					+ "\nDuration: " + effect.action.RealDuration.ToString()
					+ "\nFinish: " + effect.TimeFinished.ToString()
					+ "\nLeft: " + effect.TimeLeft.ToString()
					+ "\nNow: " + DateTime.Now.ToLongTimeString());

				removeEffect(effect, effect.slot);
				foreach(BattleSlotBase t in affectedTargets)
				{
					// Updating stats after the removal lets each target recompute without this
					// effect's contribution.
					t.updateStats(effect.action.Stats, effect.action.Effect);
				}
				return;
			}
			else
			{
				if(effect.action.Duration == Duration.WhileActive)
				{
					GameConsole.Log("Effect " + effect.action.ToString() 
						+ "\nDuration: WHILE_ACTIVE" + "\n");
					removeEffect(effect, effect.slot);
					foreach(BattleSlotBase t in affectedTargets)
					{
						t.updateStats(effect.action.Stats, effect.action.Effect);
					}
					return;
				}
			}
		}

		if(effect.performed)
		{
			// A performed flag uses up this tick: it is cleared and nothing is counted down or
			// applied.
			effect.performed = false;
            if (debug)
            {
                Debug.Log("Effect " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " allready performed!");
            }
		}
		else
		{
			// Periodic effect: active for getDurationInTurns turns out of every getRateInTurns
			// turns. Example with both counters at 1, duration 2 and rate 3: tick 1 gives rate 0,
			// which resets duration to 2 and rate to 3 and applies; tick 2 gives duration 1 and
			// rate 2 and applies; tick 3 gives duration 0 and rate 1 and reverts; tick 4 resets
			// again.
			if(effect.action.Rate != Rates.None)
			{
				if(canUpdateCooldown)
				{
					effect.durationElapsed -= 1;
					effect.rateElapsed -= 1;

					if(effect.rateElapsed <= 0)
					{
						effect.durationElapsed = effect.action.getDurationInTurns();
						effect.rateElapsed = effect.action.getRateInTurns();

						if(!effect.effectFirstRateDone)
						{
							effect.effectFirstRateDone = true;
							if(debug)
								Debug.LogErrorFormat("Effect '{0}' first rate done!", LocalLang.findTextWithStringId(effect.action.getTitleId()));
						}
					}

					BattleHandler.Instance.callEffectUpdated(effect);
				}

				if(effect.durationElapsed > 0)
				{
					// Nothing is applied until the first rate reset has set effectFirstRateDone.
					if(canApply && effect.effectFirstRateDone)
					{
						effect.Active = true;
						applyEffect(effect, affectedTargets);
					}
				}
				else
				{
					if(canApply && effect.effectFirstRateDone)
					{
						effect.Active = false;
					}

					//If cooldown is less than or equal to zero just update affected targets to revert effect
					foreach(BattleSlotBase t in affectedTargets)
					{
						t.updateStats(effect.action.Stats, effect.action.Effect);
					}
				}
			}
			else if(effect.durationElapsed <= 0 && !effect.isPermanent && effect.action.Duration != Duration.WhileActive)
			{
				//If exists duration effect for certain action is resolved. Remove it, better removed if somehow exists.
				effect.Active = false;
				// This branch catches a duration that reached zero on an earlier tick. For
				// example, a duration of 2 applies on ticks 1 and 2 and is removed on tick 3.
				// Removal here passes effect.owner, while the Finished path passes effect.slot.
				removeEffect(effect, effect.owner);
				foreach(BattleSlotBase t in affectedTargets)
				{
					t.updateStats(effect.action.Stats, effect.action.Effect);
				}
			}
			else
			{
				if(canApply)
				{
					effect.Active = true;
					applyEffect(effect, affectedTargets);
				}
				else
				{
                    if (debug)
					    Debug.Log("Can not apply " + effect.action.ToString() + " / " + effect.action.Stats);
				}

				// Permanent effects never count down, so they reach neither this removal nor the
				// one above.
				if(canUpdateCooldown && !effect.isPermanent)
				{
					effect.durationElapsed -= 1;

					if(effect.durationElapsed == 0)
					{
						//Revert action effect outside cooldown
						if(effect.action.Effect == SkillEffects.UnSelectable || effect.action.Effect == SkillEffects.UnTargetable)
						{
							if(debug)
								Debug.LogErrorFormat("Effect {0} FINISHED. UPDATING TARGETS: {1}. REMOVING...", effect.action.ToString(), affectedTargets.ToString());

							effect.Active = false;
							removeEffect(effect, effect.owner);
						}
					}
				}
			}
		}
	}

	public void updateEffect(BattleSlotBase target, BattleSlots characters, bool canUpdateCooldown, bool canApply, bool canApplyConditions)
	{
		if(target != null)
		{
			// Works on a copy because updateSingleEffect can call removeEffect on this list while
			// the loop is running.
			EffectList l = new EffectList();
			l.AddRange(this);

			foreach(Effect e in l)
			{
                // The target is passed as the selected slot used for target resolution.
                updateSingleEffect(e, target, characters, canUpdateCooldown, canApply, canApplyConditions);
			}
		}
	}
	
	private float applyEffect(Effect effect, BattleSlots targets)
	{
        BattleHandler.Instance.callEffectPerformed(effect);
        float dt = 0;

		// A Self effect applies only to effect.slot and ignores the resolved targets.
		if(effect.action.Target == Targets.Self)
		{
			if(debug)
				Debug.LogFormat("EFFECT {0} TARGET (SELF) = {1}", LocalLang.findTextWithStringId(effect.action.getTitleId()), effect.slot);
			applyEffectForTarget(effect, effect.slot, ref dt);
		}
		else
		{
			if(debug)
				Debug.LogFormat("EFFECT {0} TARGETS = {1}", LocalLang.findTextWithStringId(effect.action.getTitleId()), targets.ToString());

			foreach(BattleSlotBase t in targets)
			{
				applyEffectForTarget(effect, t, ref dt);
			}
		}

		return dt;
	}

	/// <summary>
	/// dt collects the longest hit or death animation time over all targets, using Mathf.Max.
	/// </summary>
	public void applyEffectForTarget(Effect effect, BattleSlotBase target, ref float dt)
	{
		// Dead targets are skipped unless the effect is a ShieldBuff.
		if(target.Alive || (!target.Alive && effect.action.Effect == SkillEffects.ShieldBuff))
		{
			// Without a caster, the target's own level stands in as the caster level for damage
			// reduction.
			int casterLevel = effect.caster ? effect.caster.Entity.Level : target.Entity.Level;
			
			float reduction = 0;

			if(effect.action.Stats == SkillStats.Defence)
			{
				// Damage reduction is computed only for Defence decreases and
				// HealthPointsResistance and is clamped to the range 0 to 1. Every other effect
				// applies with zero reduction.
				if (effect.action.Effect == SkillEffects.StatDecrease || effect.action.Effect == SkillEffects.HealthPointsResistance)
				{
					reduction = Mathf.Clamp01(target.statsActual.calcDamageReduction(casterLevel, target.Entity.Level));
				}
			}

			SkillPerformFlag cs = SkillPerformFlag.Effect;
			if(effect.action._userData is ActionCondition)
			{
				cs |= SkillPerformFlag.Conditional;
			}

			// Records whether the target was alive before the action, so that only a live-to-dead
			// change triggers the death animation and the kill event.
			bool shouldrace = target.Alive;
			float oldHP = target.ActiveHealth;
			bool lApplied = false;
			// Passive actions write into statsEffectsRel and others into statsRel, which keeps the
			// two kinds of modifier apart.
			if(effect.action.IsPassive)
            {
                if (debug)
                {
                    Debug.Log("Effect " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " APPLYING IN APPLY EFFECT");
                }
                lApplied = target.applyAction(effect.action, effect.caster, ref target.statsEffectsRel, ref cs, ref dt, false, reduction);
            }
			else
            {
                lApplied = target.applyAction(effect.action, effect.caster, ref target.statsRel, ref cs, ref dt, false, reduction);
			}
				
			if(lApplied)
			{
			    if(debug)
			       Debug.LogFormat("EFFECT {0} PERFORMED ON {1} OWNER = {2}", LocalLang.findTextWithStringId(effect.action.getTitleId()), LocalLang.findTextWithStringId(target.Entity.Name), LocalLang.findTextWithStringId(effect.slot.Entity.Name));

				if(oldHP != target.ActiveHealth)
				{
					// The health event fires only when ActiveHealth actually changed.
					BattleHandler.Instance.callUnitHealthChanged(effect.caster, target);
				}

				if (target.Alive)
				{
					if (effect.action.Stats == SkillStats.Defence)
					{
						if (effect.action.Effect == SkillEffects.StatDecrease)
						{
							dt = Mathf.Max(dt, target.startGetHit());
						}
					}
				}
				else if (shouldrace)
				{
	                dt = Mathf.Max(dt, target.startDeath());

					if(effect.caster != null)
					{
						// A kill is reported only when the effect has a caster to credit.
						BattleHandler.Instance.callUnitKilled(effect.caster, target);
					}
				}
			}else
            {
                if(debug)
                   Debug.Log("Effect " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " was smowewhat not applied!");
            }
		}
	}

	/// <summary>
	/// Convenience overload that resolves targets among all non-empty, alive slots of
	/// BattleController.Instance.
	/// </summary>
	public void updateEffect(BattleSlotBase target, bool canUpdateCooldown, bool canApply, bool canApplyConditions)
	{
		updateEffect(target, BattleController.Instance.AllSlots.AllNotEmpty().Alive(), canUpdateCooldown, canApply, canApplyConditions);
	}
}
