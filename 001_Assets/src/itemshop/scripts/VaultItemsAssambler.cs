/*
 * Keeps the vault's item list and feeds it to a scroll view of five-tile rows plus a used/total
 * slot label. Every mutator changes itemsAll or SlotsCount and then calls prepare_items, which
 * rebuilds the flattened display list, reloads the scroll view and rewrites the label. The scroll
 * view pulls rows back through the two delegates hooked up in Awake, and SetItems must run first
 * because itemsAll starts null.
 */
using UnityEngine;
using System;

public class VaultItemsAssambler : MonoBehaviour {

	public AEScrollViewHandler scrollView;

	public TMPro.TextMeshPro lb_slots;

	public static VaultItemsAssambler self;

	/// <summary>
	/// The list object passed to SetItems, kept with zero-count entries; AddItem appends to this
	/// same list.
	/// </summary>
	private InventoryItemInfoList itemsAll;

	public InventoryItemInfoList AllItems {
		get { return itemsAll; }
	}

	/// <summary>
	/// One entry per chest copy and one per other shown item, rebuilt by prepare_items.
	/// </summary>
	private InventoryItemInfoList items = new InventoryItemInfoList();

	public int SlotsCount {
		get;
		private set;
	}

	private int itemsPerRow = 5;

	/// <summary>
	/// A chest always needs a free slot since each copy takes a tile; other items also fit when an
	/// entry with the same Id is already in itemsAll, because they only raise its count.
	/// </summary>
	public bool HasFreeSlotsForItem(InventoryItemInfo item) {

		if (item.itemType == Saga.Common.RewardItemType.Chest) {
			return (items.Count + 1) <= this.SlotsCount;
		} else {
			if ((items.Count + 1) <= this.SlotsCount) {
				return true;
			} else {
				return itemsAll.Find( obj => obj.Id.Equals(item.Id)) != null;
			}
		}
	}

	void Awake() {
		VaultItemsAssambler.self = this;
		scrollView.del_ItemsCount = new delItemsCount(ItemsCount);
		scrollView.del_SetItemAtRow = new delSetItemAtRow(SetItemAtRow);
		this.lb_slots.text = string.Empty;
	}

	void OnDestroy() {
		VaultItemsAssambler.self = null;
	}

	private int ItemsCount() {
		// Integer division happens before rounding, so 12 slots give (12+5)/5 = 3 rows and 15 give
		// 4.
		return Mathf.CeilToInt((this.SlotsCount + itemsPerRow) / itemsPerRow);
	}

	private void SetItemAtRow(GameObject obj, int col) {
		for (int i = 0; i < itemsPerRow; i++) {
			// Row col holds items[col*5] to items[col*5+4]; tiles past the end get null.
			int itemIndex = (col * itemsPerRow) + i;
			obj.transform.GetChild(i).GetComponent<VaultItemUI>().SetItem(items != null && items.Count > itemIndex ? items[itemIndex] : null, itemIndex);
		}
	}

	private void prepare_items() {

		items.Clear();
		foreach(InventoryItemInfo item in itemsAll) {
			if(item.itemCount != 0) {
				// Chests expand to itemCount copies, so a negative count adds none;
				// GroupDropMultiplier entries never reach the display list.
				if(item.itemCount != 0 && item.itemType == Saga.Common.RewardItemType.Chest) {
					for(int i=0; i<item.itemCount; i++) {
						items.Add(item);
					}
				}
				else if (item.itemCount != 0 && item.itemType == Saga.Common.RewardItemType.Gem) {
					items.Add(item);
				}
				else if (item.itemCount != 0 && item.itemType == Saga.Common.RewardItemType.Key) {
					items.Add(item);
				}
				else if(item.itemCount != 0 &&
				        item.itemType != Saga.Common.RewardItemType.Chest &&
				        item.itemType != Saga.Common.RewardItemType.Gem &&
				        item.itemType != Saga.Common.RewardItemType.Key &&
				        item.itemType != Saga.Common.RewardItemType.GroupDropMultiplier) {
					items.Add(item);
				}
			}
		}

		scrollView.ReloadData();


		this.lb_slots.text = this.items.Count + "/" + this.SlotsCount;
	}

	public void SetItems(InventoryItemInfoList items, int slots) {
		this.SlotsCount = slots;
		this.itemsAll = items;
		prepare_items();
	}

	public void Refresh() {
		prepare_items();
	}

	public void UpdateVaultSlots(int slots) {
		this.SlotsCount = slots;
		prepare_items();
	}

	public void ScrollToNewItemWithID(string id)
	{
		int index = 0;
		// Rebuilds the flattened index by adding itemCount per chest and 1 per other non-zero
		// entry: chests ×3 then a gem puts the next item at index 4, row 0.
		foreach(InventoryItemInfo item in itemsAll) {
			if(item.itemCount != 0) {
				if(item.Id.ToString().Equals(id.ToString())) {
					int row = Mathf.FloorToInt((float)index/(float)itemsPerRow);
					scrollView.SetScrollPositionAtRowAnimated(row);
					break;
				}
				index += item.itemType == Saga.Common.RewardItemType.Chest ? item.itemCount : 1;
			}
		}
	}

	public InventoryItemInfo FindItemByID(string itemID)
	{
		foreach(InventoryItemInfo ii in itemsAll) {

			Saga.Security.SafeString safeStr1 = ii.Id;
			if(safeStr1.ToString().Equals(itemID)) {
				return ii;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches by Id string; a new item is cloned with itemCount = count, so the caller's object is
	/// not stored.
	/// </summary>
	public void AddItem(InventoryItemInfo item, int count = 1) {

		InventoryItemInfo ii = itemsAll.Find( (InventoryItemInfo obj) => {
			return item.Id.ToString().Equals(obj.Id.ToString());
		});

		if(ii != null) {
			ii.itemCount += count;
		}
		else {
			item = item.Clone<InventoryItemInfo>();
			item.itemCount = count;
			itemsAll.Add(item);
		}

		this.prepare_items();
	}

	public void RemoveItem(InventoryItemInfo item, int count = 1) {
		// The entry stays in itemsAll; prepare_items hides it once its count is zero.
		item.itemCount -= count;
		this.prepare_items();
	}
}
