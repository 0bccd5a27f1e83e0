/*
 * One potion row: SetItem shows the item's icon, title and count, and a click makes the row's item
 * the popup's selection. The static list holds every live row, so Select can refresh the mark on
 * all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquadUsePotionPopupItemUI : ALTEVEL.Button
{
	public static List<SquadUsePotionPopupItemUI> items = new List<SquadUsePotionPopupItemUI>();

	public SpriteRenderer icon;
	public TMPro.TextMeshPro lb_title;
	public TMPro.TextMeshPro lb_count;
	public GameObject icon_selected;
	public tk2dBaseSprite glow;

	[HideInInspector]
	public InventoryItemInfo item;

	protected override void Awake ()
	{
		base.Awake();
		items.Add(this);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();
		items.Remove(this);
	}

	public void SetItem (InventoryItemInfo item)
	{
		this.item = item;
		ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
		lb_title.text = ALTEVEL.Utils.GetItemTitle(item.name);
		lb_count.text = item.itemCount.ToString();
		Refresh();
	}

	public void Refresh ()
	{
		// Marked only when this row holds the popup's selected item; a row with no item is never
		// marked.
		icon_selected.SetActive(item != null && item == SquadUsePotionPopUp.self.Selected);
	}

	protected override void OnClick ()
	{
		base.OnClick();
		SquadUsePotionPopUp.self.Select(item);
	}
}
