/*
 * The button's Action enum has no values, so clicking only runs the base click handling.
 */
using UnityEngine;
using TMPro;

public partial class AuctionButton : ALTEVEL.Button
{
    public enum Action
    {
    }

    public Action action;

    protected override void OnClick()
    {
        base.OnClick();
    }
}
