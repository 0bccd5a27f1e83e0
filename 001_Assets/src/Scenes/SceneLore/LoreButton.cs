/*
 * Holds a Cancel or Ok action, and clicks run only base handling.
 */
using System;

using ALTEVEL;

public class LoreButton : ALTEVEL.Button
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
