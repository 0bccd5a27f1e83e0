/*
 * Blacksmith scene button that forwards its Action to SceneBlacksmith on click. Each live instance
 * registers in a static list, so FindByAction can return a button by its action.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlacksmithButton : ALTEVEL.Button {
	
	public enum Action{
		Leave,
		LevelUpBlackSmith,
		Craft,
		CancelCraft,
		UpgradeBlacksmith,
		CancelUpgradeBlacksmith,
		RemoveSchematic,
		CancelRemoveSchematic,
		GoUnlearnedSchematics,
		CancelAddSlots,
		DoAddSlots,
		LearnSchematic,
		DoLearn,
		CancelLearn,
		DoRemoveSchematic,
		GoCraftSchematics,
		AddSlots,
		DismissBSLowLevel,
		DismissBSMaxLevel
	}
	public Action action;
	public tk2dBaseSprite glow;

	static List<BlacksmithButton> bts = new List<BlacksmithButton>();
	/// <summary>
	/// Returns the first registered button with that action, or null when none exists.
	/// </summary>
	public static BlacksmithButton FindByAction(Action action)
	{
		foreach (BlacksmithButton bt in bts)
			if (bt.action == action)
				return bt;
		return null;
	}

	protected override void Awake ()
	{
		base.Awake ();
		bts.Add(this);
		// glow is optional on this button, so a missing one is skipped.
		if ( glow!= null)
			glow.gameObject.SetActive(false);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		bts.Remove(this);
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		SceneBlacksmith.self.ButtonClick(action);
	}
}
