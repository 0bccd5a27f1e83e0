/*
 * Keeps a table that maps every ActionConditionTrigger value to a list of caster, target and
 * action records, and subscribes in Start to BattleHandler's unit-death, turn and action events.
 * Each turn start rebuilds the table, so the lists only ever hold the current turn's entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Saga.Common;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;

public class BattleConditions : MonoBehaviour
{
	#region AUXILIARY CLASSES

	#region Action class
	/// <summary>
	/// Groups one caster, target and action; the fields are private.
	/// </summary>
	public class ActionInfo
	{
		BattleSlotBase caster = null;
		BattleSlotBase target = null;
		Saga.Database.Entities.Action action = null;
	}
	#endregion

	#region Action info list class
	public class ActionInfoList : List<ActionInfo>
	{
	}
	#endregion

	#endregion
	
	/// <summary>
	/// Holds no keys until resetTriggers runs; after that, every enum value has a list, so indexing
	/// by any trigger succeeds.
	/// </summary>
	public Dictionary<ActionConditionTrigger, ActionInfoList> triggers = new Dictionary<ActionConditionTrigger, ActionInfoList>();
	
	public void resetTriggers()
	{
		triggers = new Dictionary<ActionConditionTrigger, ActionInfoList>();
		
		foreach (ActionConditionTrigger p in Enum.GetValues(typeof(ActionConditionTrigger)))
		{
			triggers[p] = new ActionInfoList();;
		}
	}
	
	void Start()
	{
		// Requires BattleHandler.Instance to exist when Start runs.
		BattleHandler.Instance.OnUnitDied 				+= OnUnitDied;
		BattleHandler.Instance.OnTurnStarted			+= OnTurnStarted;
		BattleHandler.Instance.OnTurnEnded				+= OnTurnEnded;
		BattleHandler.Instance.OnActionPerformed		+= OnActionPerformed;
	}

	void OnActionPerformed(BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power)
	{
	}
	
	void OnTurnStarted(Relation turn)
	{
		resetTriggers();
	}
	
	void OnTurnEnded(Relation turn)
	{
	}
	
	void OnUnitDied(BattleSlotBase unit)
	{
	}

	public void addTrigger(ActionConditionTrigger trigger, BattleSlotBase caster, BattleSlotBase target, Action action)
	{
	}
	
	public void OnBeforeActionPerformed(BattleSlotBase caster, BattleSlotBase target, Action action, ref BattleStats statsRel)
	{
	}

	public void OnAfterActionPerformed(BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag)
	{
	}
}
