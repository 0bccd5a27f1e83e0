using System.Collections.Generic;
using UnityEngine;
using Action = Saga.Database.Entities.Action;

// The battle's skill log: what each caster did to each target
public class UISkillLogPanel : MonoBehaviour {

	// actions per target
	public class BattleSlotActionsList : Dictionary<BattleSlotBase, List<Action>> {
	}

	// actions per target, per caster
	public class BattleCasterTargetActionsList : Dictionary<BattleSlotBase, BattleSlotActionsList> {
	}
}
