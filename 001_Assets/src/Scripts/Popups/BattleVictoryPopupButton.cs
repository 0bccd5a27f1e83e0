/*
 * On click, runs the base handling and then forwards its Action to the live BattleVictoryPopup.
 */
using UnityEngine;

public class BattleVictoryPopupButton : ALTEVEL.Button {

	public enum Action{
		Leave
	}
	public Action action;
	protected override void OnClick ()
	{
		base.OnClick ();
		BattleVictoryPopup.self.ButtonClick(action);
	}
}
