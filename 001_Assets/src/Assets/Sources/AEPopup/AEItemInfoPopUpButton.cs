/*
 * Button that forwards its Action to the item info popup through AEItemInfoPopUp.self.
 */
using UnityEngine;
using ALTEVEL;
using System;

public class AEItemInfoPopUpButton : Button
{
	public Action action;

	protected override void OnClick ()
	{
		base.OnClick ();
		AEItemInfoPopUp.self.OnClick (action);
	}

	public enum Action
	{
		Back
	}
}
