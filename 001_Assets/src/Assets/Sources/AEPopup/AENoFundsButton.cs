/*
 * Button that passes its Action to the no-funds popup through AENoFunds.self.
 */
using UnityEngine;
using System;


public class AENoFundsButton : ALTEVEL.Button
{
	public Action action;

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		AENoFunds.self.ButtonClick (action);
	}

	public enum Action
	{
		Dismiss,
		GoPremiumShop
	}
}
