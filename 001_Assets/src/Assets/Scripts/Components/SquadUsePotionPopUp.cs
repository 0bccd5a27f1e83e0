/*
 * Lists the usable potions for one unit and applies the chosen one. Show keeps only consumables
 * with a positive count and a skill, preselects the first and opens the popup. Drink consumes the
 * potion through the stats calculator, lowers its count and records the use. The target then plays
 * the potion's trail and refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using Saga.Common;

// The potions of the inventory, used on one squad unit during an adventure.
public class SquadUsePotionPopUp : MonoBehaviour
{
	public static SquadUsePotionPopUp self;

	public AEScrollViewHandler scrollView;

	[HideInInspector]
	public AEPopup pop;

	// potion id -> count used since the last save
	public Dictionary<string, int> usedItems = new Dictionary<string, int>();

	InventoryItemInfoList potions = new InventoryItemInfoList();
	BattleStatsCalculator bsc;
	BattleSlotBase unit;
	IUnitUsePotion target;

	public InventoryItemInfo Selected { get; private set; }

	void Awake ()
	{
		self = this;
		pop = GetComponent<AEPopup>();
		scrollView.del_ItemsCount = () => potions.Count;
		scrollView.del_SetItemAtRow = (GameObject obj, int row) => obj.GetComponent<SquadUsePotionPopupItemUI>().SetItem(potions[row]);
	}

	void OnDestroy ()
	{
		self = null;
	}

	public void Show (InventoryItemInfoList items, BattleStatsCalculator bsc, BattleSlotBase unit, IUnitUsePotion target)
	{
		this.bsc = bsc;
		this.unit = unit;
		this.target = target;
		potions.Clear();
		foreach (InventoryItemInfo item in items)
		{
			if (item.itemType == RewardItemType.Consumable && item.itemCount > 0 && item.skillInfo != null) potions.Add(item);
		}
		// An empty list leaves nothing selected, so Drink then only closes the popup.
		Selected = potions.Count != 0 ? potions[0] : null;
		scrollView.ReloadData();
		pop.Show();
	}

	public void Select (InventoryItemInfo item)
	{
		Selected = item;
		foreach (SquadUsePotionPopupItemUI ui in SquadUsePotionPopupItemUI.items) ui.Refresh();
	}

	public void ButtonClick (SquadUsePotionPopupButton.Action action)
	{
		// The popup closes on either button before any potion is used.
		pop.Hide();
		if (action == SquadUsePotionPopupButton.Action.Drink && Selected != null) UseItem(Selected);
	}

	void UseItem (InventoryItemInfo item)
	{
		bsc.consumeItem(unit.Entity.Slot, item);
		item.itemCount--;
		string id = item.Id;
		// Counts are kept per item id, so two drinks of the same potion record 2.
		usedItems[id] = usedItems.ContainsKey(id) ? usedItems[id] + 1 : 1;
		target.UsePotion(item.skillInfo.Trail);
		target.RefreshUI();
	}
}
