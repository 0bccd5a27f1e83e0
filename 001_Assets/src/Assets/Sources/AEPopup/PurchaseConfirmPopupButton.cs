/*
 * A confirm or cancel button that forwards its action to the PurchaseConfirmPopup instance, which
 * must exist; the Confirm instance is also kept in bt_confirm.
 */
using UnityEngine;

public class PurchaseConfirmPopupButton : ALTEVEL.Button
{
	public enum Action
	{
		Confirm,
		Cancel
	}

	public static PurchaseConfirmPopupButton bt_confirm;

	public Action action;
	public tk2dBaseSprite glow;

	protected override void Awake ()
	{
		base.Awake ();
		if (action == Action.Confirm) bt_confirm = this;
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		PurchaseConfirmPopup.self.ButtonClick (action);
	}
}
