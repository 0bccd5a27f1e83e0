/*
 * Data holder for one battle action: its caster, target, perform flag, elapsed time, power,
 * optional condition and color.
 */
using UnityEngine;
using System;

public class ActionInfo {
	public Saga.Database.Entities.Action action;
	public BattleSlotBase caster;
	public BattleSlotBase target;
	public SkillPerformFlag flag;
	public float elapsedTime = 0;
	public float power;

	public Saga.Database.Entities.ActionCondition actionCondition = null;
	public Color color;
    public ActionInfo() {

    }
}
