/*
 * Row button that forwards its UnitUpgrade or UnitInfo action to its assigned TrainingItemUI.
 */
using ALTEVEL;
using System;

public class TrainingItemUIButton : Button
{
	public TrainingItemUI trainItem;
	public Action action;

	public enum Action
	{
		UnitUpgrade,
		UnitInfo,
	}

	protected override void OnClick()
	{
		base.OnClick();

		trainItem.OnButtonClick(action);
	}
}
