/*
 * Scene button that forwards its inspector-chosen action to ScenePlayerInfo.self after the base
 * click handling.
 */
using System;
using UnityEngine;
using ALTEVEL;

public class PlayerInfoButton : Button
{
    public enum Action 
    { 
        LeaveScene, 
        Achievements
    }
    public Action action;

    protected override void OnClick()
    {
		base.OnClick();

        ScenePlayerInfo.self.ButtonClick(action);
    }
}
