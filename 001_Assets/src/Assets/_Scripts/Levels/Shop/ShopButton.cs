/*
 * A shop button that passes its action to SceneShop.self when clicked and registers every live
 * instance in a static list, so SceneShop can find a button by its action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;

public class ShopButton : Button
{
    public enum Action
    {
        ShowGears,
        ShowItems,
        BuyItem,
        CancelBuy,
		ShowCategory1,
		ShowCategory2,
		ShowCategory3
    }
    public Action action;


	/// <summary>
	/// Filled in Awake and emptied in OnDestroy. FindByAction returns the first match in
	/// registration order, or null when no live button has that action.
	/// </summary>
	static List<ShopButton> bts = new List<ShopButton>();
	public static ShopButton FindByAction(Action action) 
	{
		foreach (var bt in bts)
			if (bt.action == action)
				return bt;
		
		return null;
	}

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

        SceneShop.self.ButtonClick(action);
    }
}
