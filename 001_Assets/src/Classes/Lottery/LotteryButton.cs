/*
 * Runs the base button click handling, then passes this button's chosen action to the lottery
 * scene instance.
 */
using UnityEngine;
using TMPro;
using Saga.Common;

public class LotteryButton : ALTEVEL.Button {

	public enum Action {
		OpenChest,
		OpenChestCancel,
		Key_BronzeToSilver,
		Key_SilverToGold,
		key_GoldToCristal,
		ExchangeKey_YES,
		ExchangeKey_NO,
		NoKeysDismiss,
	}
	
	public Action action;

	protected override void OnClick () {
		base.OnClick ();
		// SceneLottery.self must be set before any click arrives.
		SceneLottery.self.ButtonClick(action);
	}
}
