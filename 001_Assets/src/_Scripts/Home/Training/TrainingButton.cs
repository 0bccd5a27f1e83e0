/*
 * Popup button that forwards its Yes or No action to SceneTraining.self.ButtonClick.
 */
using ALTEVEL;
using System;

public class TrainingButton : Button
{
	public Action action;

	public enum Action
	{
		LevelUpYes,
		LevelUpNo
	}

	protected override void OnClick()
	{
		base.OnClick();

		SceneTraining.self.ButtonClick(action);
	}
}
