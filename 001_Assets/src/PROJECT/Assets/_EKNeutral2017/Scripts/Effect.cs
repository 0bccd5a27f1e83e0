/*
 * Holds the state of one action applied by a caster to a battle slot, together with snapshots of
 * the caster and the counters that decide how long the effect lasts. The constructor chooses the
 * timing mode from the action. Persistent actions become realtime effects that end at AppliedOn
 * plus RealDuration. Permanent and WhileActive durations use -1 for the turn counter, and all
 * other durations take a turn count from the action. Finished compares realtime effects with
 * server time and WhileActive effects with the whileActive flag. Every change to Active is
 * reported back to BattleHandler.
 */
using System;
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

public class Effect
{
	public BattleSlotBase owner;
	public BattleSlotBase caster;
	public BattleSlotBase slot;
	public Action action;

	/// <summary>
	/// Copied from the caster at construction, or taken from the optional arguments when there is
	/// no caster.
	/// </summary>
	public Relation casterRelation;
	public Fractions casterFractions;
	public int casterLevel;

	/// <summary>
	/// Holds -1 when the effect has no turn countdown (persistent, Permanent or WhileActive);
	/// otherwise it holds the value from getDurationInTurns.
	/// </summary>
	public int durationElapsed;
	public int rateElapsed;
	public bool isPermanent;

	public bool isRealtime;

	public ActionType effectType;
	public bool effectFirstRateDone = false;
    public bool performed = false;
	public BattleSlots previous;
    public bool showsIcon = true;

    public DateTime start;
	public bool conditionPerformed = false;
	public bool isConditional = false;

	/// <summary>
	/// Backing field for Active; only the property setter raises the state-change notification.
	/// </summary>
	private bool _Active = false;
	public bool whileActiveEffectActive = false;
    public BattleConditionsController.ConditionCasterAndAction parentConditionCasterAndAction;
	public Effect(Action aAction, BattleSlotBase aCaster, BattleSlotBase aTarget, ActionType aEffectType, int aCasterLevel = -1, Relation aCasterRelation = Relation.None, Fractions aCasterFraction = Fractions.None)
	{
		action = aAction;
		caster = aCaster;
		slot = aTarget;
		
		effectType = aEffectType;
		
		if(caster)
		{
			casterLevel = caster.Entity.Level;
			casterRelation = caster.Relation;
			casterFractions = caster.Fraction;
		}
		else
		{
			// With no caster and no extra arguments, the defaults give level -1, Relation.None and
			// Fractions.None.
			casterLevel = aCasterLevel;
			casterRelation = aCasterRelation;
			casterFractions = aCasterFraction;
		}
		
		if(aAction is PersistentAction)
		{
			// The passed aEffectType is overridden here, and timing comes from server time instead
			// of turns.
			effectType = ActionType.Persistent;
			isRealtime = true;
			start = (aAction as PersistentAction).AppliedOn;
			isPermanent = true;

			durationElapsed = -1;
			rateElapsed = -1;
            showsIcon = false;
		}
		else
		{
			if(action.Duration == Duration.Permanent)
			{
				durationElapsed = -1;
				isPermanent = true;
                showsIcon = false;
            }
            else if(action.Duration == Duration.WhileActive)
            {
                durationElapsed = -1;
                isPermanent = true;
                setWhileAtive(true);
                showsIcon = true;
            }
            else
            {
                // UnTargetable and UnSelectable effects still count turns, but they never show an
                // icon.
                if(action.Effect == SkillEffects.UnTargetable || action.Effect == SkillEffects.UnSelectable)
                {
                    durationElapsed = action.getDurationInTurns();
                    showsIcon = false;
                }
                else
                {
									// An action with no small icon also hides its icon; only an
									// action that has one keeps showsIcon true.
									if (string.IsNullOrEmpty(action.getSmallIcon())) {
										durationElapsed = action.getDurationInTurns();
										showsIcon = false;
									} else {
										durationElapsed = action.getDurationInTurns();
										isPermanent = false;
									}
                }
			}
			
			// When Rate is None, rateElapsed keeps its default of 0.
			if(action.Rate != Rates.None)
			{
				rateElapsed = action.getRateInTurns();
			}
		}
	}
	
	public TimeSpan TimeLeft
	{
		// For example, a start of 12:00 and a RealDuration of 30 minutes at server time 12:10 give
		// 20 minutes; the value turns negative once the end is past.
		get { return TimeFinished - PlayerInfo.GetServerTime(); }
	}
	
	public DateTime TimeFinished
	{
		get { return start + action.RealDuration; }
	}

	public bool Active
	{
		get { return _Active; }

		set{
			// Notifies only on a real change, so setting true twice raises a single notification.
			if(_Active != value)
			{
				_Active = value;
				OnEffectStateChanged();
			}
		}
	}

	/// <summary>
	/// True only when the action has no rate and its duration is not Permanent, WhileActive or
	/// Infinite; a null action counts as finite.
	/// </summary>
	public bool IsActionFinite {
		get {
			if (action != null) {
				if (action.Rate != Rates.None) {
					return false;
				}

				if (action.Duration == Duration.Permanent) {
					return false;
				}

				if (action.Duration == Duration.WhileActive) {
					return false;
				}

				if (action.Duration == Duration.Infinite) {
					return false;
				}
			}
			return true;
		}
	}


	public void OnEffectStateChanged()
	{
		BattleHandler.Instance.callEffectActiveChanged (this);
	}

    public string Title
    {
        get
        {
            return LocalLang.findTextWithStringId(action.getTitleId());
        }
    }

	public bool Finished
	{
		get
		{
			if(isRealtime)
			{
				return TimeLeft <= TimeSpan.Zero;
			}else
			if(action.Duration == Duration.WhileActive)
			{
				// When the caster exists but is not alive, the code falls through to return false.
				if(caster != null)
				{
					if(caster.Alive)
					{
						return !whileActiveEffectActive;
					}
				}else
				{
					return !whileActiveEffectActive;
				}
			}

			return false;
		}
	}

    public Action getActionWithoutConditions()
    {
		// Builds a new Action from the original's JSON, then empties its conditions and sets its
		// type to Base.
		Action copy = new Action();
		copy.Parse(action.ToJSON);
		copy.Conditions = new ActionConditionList();
		copy.Type = SkillTypes.Base;
        return copy;
    }

	public void setWhileAtive(bool value)
	{
	whileActiveEffectActive = value;
	}
}
