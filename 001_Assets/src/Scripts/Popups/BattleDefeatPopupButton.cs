/*
 * On click, runs the base handling and then forwards its Action to the live BattleDefeatPopup.
 */
using UnityEngine;

public class BattleDefeatPopupButton : ALTEVEL.Button {

	public enum Action{
		Leave
	}
	public Action action;
	protected override void OnClick ()
	{
		base.OnClick ();
		BattleDefeatPopup.self.ButtonClick(action);
	}
}
