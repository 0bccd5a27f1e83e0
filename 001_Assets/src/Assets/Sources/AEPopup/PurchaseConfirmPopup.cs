/*
 * Asks the player to confirm a purchase. Show sets the cost text and currency icon and keeps a
 * callback. Either button then hides the popup and answers the callback, with true only for
 * Confirm.
 */
using UnityEngine;
using System;

public class PurchaseConfirmPopup : MonoBehaviour
{
	public enum Currency
	{
		Gems,
		Gold
	}

	public TMPro.TextMeshPro lb_cost;
	public tk2dSprite icon_currency;

	public static PurchaseConfirmPopup self;

	[HideInInspector]
	public AEPopup pop;

	Action<bool> callback;

	void Awake ()
	{
		self = this;
		pop = GetComponent<AEPopup> ();
	}

	void OnDestroy ()
	{
		self = null;
	}

	public void Show (Currency currency, string cost, Action<bool> callback)
	{
		this.callback = callback;
		lb_cost.text = cost;
		icon_currency.SetSprite (currency == Currency.Gems ? "a024" : "a025");
		pop.Show ();
	}

	public void ButtonClick (PurchaseConfirmPopupButton.Action action)
	{
		Action<bool> cb = callback;
		// Cleared before the callback runs, so a repeat click cannot answer twice and the callback
		// may call Show again.
		callback = null;
		pop.Hide ();
		if (cb != null) cb (action == PurchaseConfirmPopupButton.Action.Confirm);
	}
}
