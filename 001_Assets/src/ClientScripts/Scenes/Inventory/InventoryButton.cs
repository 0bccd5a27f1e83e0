/*
 * Inventory scene buttons that forward their action to SceneInventory.self.ButtonClick. Each
 * button is in a static list between its Awake and OnDestroy, and GetButtonByAction searches that
 * list to reach a live button by action.
 */
using System;
using System.Collections.Generic;
using ALTEVEL;
using UnityEngine;

 

public class InventoryButton : Button
{
    public Action action;

    public enum Action
    {
        LeaveScene,
        SellItem,
        ShowItemsCategory1,
        ShowItemsCategory2,
        ShowItemsCategory3,
        ShowItemsCategory4,
        UnitPrevious,
        UnitNext,
        BreakItem,
        UseItem,
        ShowUnitInfo,
        ShowUnitInfoDesc
    }

    private static List<InventoryButton> bts = new List<InventoryButton>();

    protected override void Awake()
    {
        base.Awake();
        bts.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        bts.Remove(this);
    }

    protected override void OnClick()
    {
        base.OnClick();
        SceneInventory.self.ButtonClick(action);
    }

    protected override void OnToogleActive(bool active)
    {
        base.OnToogleActive(active);
    }

    /// <summary>
    /// Returns the first registered button with that action, in registration order, or null if none
    /// is alive.
    /// </summary>
    public static InventoryButton GetButtonByAction(Action action)
    {
        foreach (InventoryButton bt in bts)
        {
            if (bt.action == action)
                return bt;
        }
        return null;
    }
}
