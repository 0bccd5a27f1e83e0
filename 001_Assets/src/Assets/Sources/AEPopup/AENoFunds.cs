/*
 * Popup telling the player they lack gems or keys. Show records the mode and sets the matching
 * title, and the premium-shop button opens the buy screen in that same mode before hiding this
 * popup. Buttons reach it through the static self set in Awake.
 */
using UnityEngine;
using ALTEVEL;
using System;

public class AENoFunds : MonoBehaviour
{
	public TMPro.TextMeshPro lb_title;
	public static AENoFunds self;

	public enum Mode
	{
		Gems,
		Keys
	}

	AEPopup pop;
	/// <summary>
	/// Set only by Show, so it stays Gems until Show is first called.
	/// </summary>
	Mode mode;

	void Awake ()
	{
		self = this;
		pop = GetComponent<AEPopup> ();
	}

	void OnDestroy ()
	{
		self = null;
	}

	public void ButtonClick (AENoFundsButton.Action action)
	{
		switch (action) {
		case AENoFundsButton.Action.Dismiss:
			pop.Hide ();
			break;

		case AENoFundsButton.Action.GoPremiumShop:
			switch (mode) {
			case Mode.Gems:
				BuyPremiumPopUp.Instance.Show (BuyPremiumPopUp.Mode.Gems);
				break;

			case Mode.Keys:
				BuyPremiumPopUp.Instance.Show (BuyPremiumPopUp.Mode.Keys);
				break;
			}
			pop.Hide ();
			break;
		}
	}

	public void Show (Mode mode)
	{
		this.mode = mode;
		switch (mode) {
		case Mode.Gems:
			lb_title.text = LocalLang.findTextWithStringId ("pop_no_gems_title");
			break;

		case Mode.Keys:
			lb_title.text = LocalLang.findTextWithStringId ("pop_no_gems_title1");
			break;
		}
		pop.Show ();
	}

	public void Hide ()
	{
		pop.Hide ();
	}
}
