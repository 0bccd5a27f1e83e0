/*
 * Button that passes its Action to the profile popup through PlayerProfilePopup.self.
 */
using UnityEngine;
using System;

public class PlayerProfilePopupButton : ALTEVEL.Button
{
	public Action action;

	protected override void OnClick ()
	{
		base.OnClick ();
		PlayerProfilePopup.self.ButtonClick (action);
	}

	public enum Action
	{
		Dismiss,
		ChangeNamePop
	}
}
