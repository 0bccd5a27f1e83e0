using UnityEngine;

// The actions of one cast, one line per target
public class UICasterTargetActionsItem : MonoBehaviour {

	public UISpawner spawner;

	public void init(UISkillLogPanel.BattleSlotActionsList actionList)
	{
		spawner.clear();
		foreach (var targetPair in actionList) {
			spawner.spawn<UICasterTargetEffectItem>(true).init(null, targetPair.Key, targetPair.Value, false);
		}
	}
}
