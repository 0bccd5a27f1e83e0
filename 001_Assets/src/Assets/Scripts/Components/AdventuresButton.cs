/*
 * Adventure-scene buttons that each send their Action to SceneAdventures.self when clicked. Every
 * instance joins a static registry so others can look a button up by its action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;

public class AdventuresButton : ALTEVEL.Button 
{
	public enum Action 
	{
		Fight,
		DismissTreasure,
		DismissDefeat_Leave,
		Explore,
		DismissExplore,
		DismissLeave,
		DismissLeave_Leave,
		DismissTrap,
		DismissCompleteQuest,
		ToogleShowExplore,
		DismissAmbush,
		DismissDescend,
		Descend,
		DismissAlarmStart,
		DismissAlarmEnd,
		DismissTeleport,
		DoTeleport,
		OpenTeleportPopup,
		DismissInventoryFull,
		DismissReveicedUnitPopup,
		ShowTrapDetails,
		ShowTrapMain,
		FloorClearedDismiss,
		QuestCompleteNotClear_Stay,
		QuestCompleteNotClear_Leave,
		TrapImmuneDismiss,
	}
	
	public Action action;
	
	/// <summary>
	/// Filled in Awake and emptied in OnDestroy, so it holds only buttons that exist.
	/// </summary>
	private static List<AdventuresButton> bts = new List<AdventuresButton>();
	public tk2dBaseSprite glow { get; private set;}
	
	/// <summary>
	/// Returns the first registered button with this action, or null; duplicates beyond the first
	/// are never returned.
	/// </summary>
	public static AdventuresButton FindByAction(Action action)
	{
		foreach(var b in bts){
			if(b.action == action){return b;}
		}
		return null;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		bts.Add (this);
	
		// Only the Fight button has a glow: its second child's sprite, hidden at start. The button
		// therefore needs at least two children.
		if(action == Action.Fight)
		{
			glow = trans.GetChild(1).GetComponent<tk2dBaseSprite>();
			glow.gameObject.SetActive(false);
		}
	}
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		bts.Remove (this);
	}
	
	protected override void OnClick ()
	{
		base.OnClick ();
		SceneAdventures.self.ButtonClick(action);
	}
}
