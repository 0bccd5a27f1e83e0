/*
 * Settings popup button that keeps a static registry of live instances so they can be found by
 * action, and forwards every click to the popup's ButtonClick.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SettingsPopUpButton : ALTEVEL.Button {

	public enum Action {
		Dismiss,
		ShowCredits,
		ShowDebugView,
		HideDebugView,

		// debug
		DEBUG_fullStamina,
		DEBUG_addGold,
		DEBUG_addGems,
		DEBUG_resetPlayer,

		ToogleMusic,
		ToogleSFX,

		DEBUG_addKBronze,
		DEBUG_addKSilver,
		DEBUG_addKGold,
		DEBUG_addKDiamond,
	};

	public Action action;

	/// <summary>
	/// Holds instances from their Awake until their OnDestroy.
	/// </summary>
	private static List<SettingsPopUpButton> bts = new List<SettingsPopUpButton>();
	public static SettingsPopUpButton FindByAction(Action action) {
		// Returns the first registered button with that action, or null when there is none.
		return bts.Find( obj => obj.action == action);
	}

	protected override void Awake() {
		base.Awake();
		bts.Add(this);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		bts.Remove(this);
	}


	protected override void OnClick () {
		base.OnClick ();
		SettingsPopUp.self.ButtonClick(action);
	}
}
