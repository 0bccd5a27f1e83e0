/*
 * Button whose click only runs the base Button handling; its Action enum is empty.
 */
using System;
using ALTEVEL;
using UnityEngine;

public class EventLogButton : Button
{
    public Action action;

    [Serializable]
    public enum Action
    {
        
    }

  

    protected override void OnClick()
    {
        base.OnClick();
    }
}
