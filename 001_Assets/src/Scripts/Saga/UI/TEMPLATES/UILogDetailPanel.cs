/*
 * Fills a log detail view with a title and description, and also with actions when a list is
 * given.
 */
using UnityEngine.UI;
using UnityEngine;

public class UILogDetailPanel : MonoBehaviour {

	public Text textTitle;
	public Text textDescription;
	public UICasterTargetActionsItem casterTargetActionsItem;

	public void init (string title, string desc, UISkillLogPanel.BattleSlotActionsList alist = null)
	{
		this.textTitle.text = title;
		this.textDescription.text = desc;

		// A null list leaves the actions item in whatever state it already had.
		if(alist != null)
		{
			casterTargetActionsItem.init(alist);
			casterTargetActionsItem.gameObject.SetActive(true);
		}
	}
}
