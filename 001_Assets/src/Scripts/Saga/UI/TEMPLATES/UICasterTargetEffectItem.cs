using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Action = Saga.Database.Entities.Action;

// One line of the skill log: caster (on its first line only), target and the actions' titles
public class UICasterTargetEffectItem : MonoBehaviour {

	public Text textCaster;
	public Text textTarget;
	public Text textActions;

	public void init(BattleSlotBase caster, BattleSlotBase target, List<Action> actions, bool showCaster)
	{
		textCaster.text = (showCaster && caster != null) ? caster.Title : string.Empty;
		textTarget.text = target != null ? target.Title : string.Empty;
		List<string> titles = new List<string>();
		foreach (var a in actions) {
			titles.Add(LocalLang.findTextWithStringId(a.getTitleId()));
		}
		textActions.text = string.Join(", ", titles.ToArray());
	}
}
