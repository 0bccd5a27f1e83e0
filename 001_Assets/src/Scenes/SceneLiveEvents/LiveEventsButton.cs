/*
 * Holds a Cancel or Ok action, and clicking runs only the base handler.
 */
using System;

//live events
using ALTEVEL;

public class LiveEventsButton : ALTEVEL.Button
{
    public enum Action
    {
        Cancel,Ok
    }

    public Action action;

    protected override void OnClick()
    {
        base.OnClick();

    }
}
