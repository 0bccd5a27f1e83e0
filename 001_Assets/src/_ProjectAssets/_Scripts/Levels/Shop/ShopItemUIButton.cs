/*
 * Row button that forwards clicks to whichever row is assigned. ShopItemUI gets the action, while
 * ShopEssenceItemUI gets OnBuy whatever the action is.
 */
using UnityEngine;
using ALTEVEL;

public class ShopItemUIButton : Button
{
	public enum Action { Buy, CountAdd, CountReduce }
	public Action action;
	public ShopItemUI itemUI;
	public ShopEssenceItemUI itemEUI;

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnClick()
	{
		base.OnClick();

		if (itemUI != null)
			itemUI.ButtonClick(action);
        if (itemEUI != null)
            itemEUI.OnBuy();

	}
}
