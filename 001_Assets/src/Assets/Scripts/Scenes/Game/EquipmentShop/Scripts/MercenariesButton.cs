/*
 * Keeps every live button in a shared static list so one can be looked up by its action, and
 * passes each click's action to the mercenaries scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MercenariesButton : ALTEVEL.Button
{
	public enum Action
	{
		CancelHire,
		DoHire,
		DismissReceiveUnitPopup,

		ShowTier1,
		ShowTier2,
		ShowTier3,
		ShowTier4,
		ShowTier5,
		ShowTier6,
		ShowTier7,
		ShowTier8,
	}
	
	static List<MercenariesButton> bts = new List<MercenariesButton>();
	public static MercenariesButton FindByAction(MercenariesButton.Action action)
	{
		// Returns the earliest-registered match, or null if no live button has that action.
		return bts.Find(delegate(MercenariesButton obj) {
			return obj.action == action;
		});
	}
	
	public MercenariesButton.Action action;

	protected override void Awake ()
	{
		base.Awake ();

		bts.Add(this);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		// Without this, lookups could return destroyed buttons.
		bts.Remove(this);
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		
		SceneMercenaries.self.ButtonClick (action);
	}
}
