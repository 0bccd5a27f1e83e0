/*
 * Collects the conditions of conditional actions as BattleHandler announces them, one entry per
 * condition. Each check method fires every entry whose trigger and test hold, removing it first so
 * it fires at most once. A fired entry rebuilds the stored action for the same caster and targets,
 * marks it as conditional and applies it. The effects it produces are then tagged with the entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

// Holds the conditional actions cast in a battle and applies each once its condition is met
public class BattleConditionsController : MonoBehaviour
{
	public class ConditionCasterAndAction
	{
		public BattleSlotBase caster;
		public ApplyActionInfo info;
		public ActionCondition condition;
	}

	public static bool debug = false;
	public List<ConditionCasterAndAction> conditions = new List<ConditionCasterAndAction>();

	void Start()
	{
		// Subscribed in Start and removed in OnDestroy, where the null check covers a handler that
		// is already gone.
		BattleHandler.Instance.OnConditianalActionAdded += OnConditianalActionAdded;
	}

	void OnDestroy()
	{
		if (BattleHandler.Instance != null)
		{
			BattleHandler.Instance.OnConditianalActionAdded -= OnConditianalActionAdded;
		}
	}

	void OnConditianalActionAdded(ApplyActionInfo info)
	{
		foreach (ActionCondition condition in info.action.Conditions)
		{
			// An action with several conditions gets one entry for each, so each condition can
			// fire on its own.
			conditions.Add(new ConditionCasterAndAction { caster = info.caster, info = info, condition = condition });
		}
	}

	// the caster's health at or below the condition's percent
	public void checkOnHealth()
	{
		// Zero total health never matches; for example, 30 of 120 is 25%, which a Value of 25 or
		// more accepts.
		check(ActionConditionTrigger.SLOT_HEALTH, c => c.caster.TotalHealth > 0 && c.caster.ActiveHealth * 100f / c.caster.TotalHealth <= c.condition.Value);
	}

	// no more alive units on the caster's side than the condition's value
	public void checkOnFriendlies()
	{
		check(ActionConditionTrigger.FRIENDLY, c => alive(c, Relation.Friendly) <= c.condition.Value);
	}

	// no more alive units on the other side than the condition's value
	public void checkOnEnemies()
	{
		check(ActionConditionTrigger.HOSTILE, c => alive(c, Relation.Hostile) <= c.condition.Value);
	}

	static int alive(ConditionCasterAndAction c, Relation side)
	{
		return c.info.characters.WithRelation(c.caster.Relation, side).Alive().Count;
	}

	void check(ActionConditionTrigger trigger, System.Predicate<ConditionCasterAndAction> met)
	{
		foreach (var c in conditions.ToArray())
		{
			// Entries with another trigger, or with a missing or dead caster, stay in the list for
			// later checks.
			if (c.condition.Trigger != trigger || c.caster == null || !c.caster.Alive || !met(c)) continue;
			conditions.Remove(c);
			ApplyActionInfo info = ApplyActionInfo.New(c.info.action, c.caster, c.info.targets, false, false, c.info.characters, c.info.previous, c.info.casterLevel, c.info.casterRelation, c.info.casterFraction, c.info.skill);
			info.conditionOwner = c.caster;
			info.conditionAction = c.condition;
			info.trigger = trigger;
			info.ignoreConditionCheck = true;
			info.flag = SkillPerformFlag.Conditional;
			BattleSlotBase.applyActionForTargets(info);
			if (info.effects != null)
			{
				foreach (Effect e in info.effects) e.parentConditionCasterAndAction = c;
			}
			if (debug) Debug.LogFormat("Condition {0} met: {1}", trigger, c.info.action);
		}
	}
}
