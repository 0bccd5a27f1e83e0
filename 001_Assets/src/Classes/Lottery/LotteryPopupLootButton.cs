/*
 * Button that passes its Action to LotteryPopupLoot through its static self reference.
 */
using UnityEngine;

public class LotteryPopupLootButton : ALTEVEL.Button {

	public enum Action {
		DismissPopup,
	}
	public Action action;

	protected override void OnClick () {
		base.OnClick ();
		LotteryPopupLoot.self.ButtonClick (action);
	}
}
