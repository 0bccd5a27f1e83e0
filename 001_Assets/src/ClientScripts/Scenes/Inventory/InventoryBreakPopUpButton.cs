/*
 * Button that forwards its Cancel or Ok action to InventoryBreakPopUp.self.
 */
using System;
using ALTEVEL;

using UnityEngine;

public class InventoryBreakPopUpButton : Button
{
    public InventoryBreakPopUp.Action action;

    protected override void OnClick()
    {
        base.OnClick();
        InventoryBreakPopUp.self.ButtonClick(action);
    }
}
