/*
 * Rebuilds the effects log with one spawned item per caster and target pair, after clearing the
 * earlier items.
 */
using UnityEngine;

public class UILogEffectsPanel : MonoBehaviour {

	public UISpawner spawner;

	public void init(UISkillLogPanel.BattleCasterTargetActionsList actionList)
	{
		spawner.clear ();

		foreach(var casterPair in actionList)
		{
			// True only for each caster's first target, so init can tell that row apart from the
			// caster's later rows.
			bool flag = true;
			// caster
			var caster = casterPair.Key;
			// target effects per caster action
			var targetEffects = casterPair.Value;
			
			foreach(var targetPair in targetEffects)
			{
				// target
				var target = targetPair.Key;
				// action list
				var actions = targetPair.Value;
				
				// add effect item
				var spawnItem = spawner.spawn<UICasterTargetEffectItem>(true);
				spawnItem.init(caster, target, actions, flag);
				
				flag = false;
				
			}
			
		}
	}
}
