/*
 * A popup button that keeps every live instance in bts and, after the base click, hands its action
 * to its assigned AEItemReceivedPopup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AEItemReceivedPopupButton : ALTEVEL.Button
{
	public enum Action
	{
		Dismiss
	}

	public static List<AEItemReceivedPopupButton> bts = new List<AEItemReceivedPopupButton> ();

	public Action action;
	public tk2dBaseSprite glow;
	public AEItemReceivedPopup popup;

	protected override void Awake ()
	{
		base.Awake ();
		bts.Add (this);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		bts.Remove (this);
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		popup.ButtonClick (action);
	}
}
