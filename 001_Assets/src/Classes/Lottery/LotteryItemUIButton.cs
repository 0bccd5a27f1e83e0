/*
 * Button that forwards its configured Action to its LotteryItemUI row when clicked.
 */
using UnityEngine;

public class LotteryItemUIButton : ALTEVEL.Button {

	public enum Action {
		OpenChest,
		BuyMore,
	}

	public Action action;
	public LotteryItemUI itemUI;

	protected override void Awake () {
		base.Awake ();
	}
	protected override void OnClick () {
		base.OnClick ();
		itemUI.ButtonClick (action);
	}
}
