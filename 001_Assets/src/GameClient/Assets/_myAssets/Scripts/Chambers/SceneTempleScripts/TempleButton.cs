/*
 * Button for actions on the temple screen. A static registry lets callers find a live button by
 * its action, and each click is forwarded to the scene's ButtonClick.
 */
using UnityEngine;
using ALTEVEL;
using System;
using System.Collections.Generic;

public class TempleButton : ALTEVEL.Button
{
    public enum Action
    {
        DismissAppliedPopup,
    }

    public Action action;
    public tk2dBaseSprite glow;

    protected override void Awake()
    {
        base.Awake();

		items.Add(this);

        if (glow != null)
        {
            glow.gameObject.SetActive(false);
        }
    }

	protected override void OnDestroy ()
	{
		base.OnDestroy();
        items.Remove(this); 
	}
	
    /// <summary>
    /// Entries are added in Awake and removed in OnDestroy, so only live buttons can be found.
    /// </summary>
    private static List<TempleButton> items = new List<TempleButton>();
	public static TempleButton FindByAction(TempleButton.Action action)
	{
        // Returns the first registered button with this action, or null if there is none.
        return items.Find(obj => obj.action == action);
	}

    protected override void OnClick()
    {
        base.OnClick();

        SceneTemple.self.ButtonClick(action);
    }
    
}
