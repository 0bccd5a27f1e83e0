/*
 * Shows the player's inventory in the vault one category at a time: chests, gems, keys, or
 * everything else. ShowCategory filters itemsAll into the flattened items list, hides chest copies
 * listed in equippedItemIds, reloads the scroll view and sets each category button's Active and
 * Highlighted state. When the chosen category ends up empty it hands a different category to
 * SceneVault.self.ButtonClick instead. AddItem and RemoveItem change counts and then re-show the
 * current category or switch to the added item's category. The scroll view reads row count and row
 * contents through the delegates set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class VaultPlayerItemsAssambler : MonoBehaviour {

	public AEScrollViewHandler scrollView;

	public GameObject lb_no_items;

	public static VaultPlayerItemsAssambler self;

	/// <summary>
	/// Each occurrence of an Id hides one copy of that chest from the chest category.
	/// </summary>
	[HideInInspector] public List<string> equippedItemIds;


	public InventoryItemInfoList itemsAll;

	private InventoryItemInfoList items = new InventoryItemInfoList();

	private int itemsPerRow = 5;

	private int rowsCount = 0;

	[HideInInspector] public int inventorySlotsCount;
	private VaultButton.Action category = VaultButton.Action.ShowItemsCategory1;

	public InventoryItemInfoList AllItems {
		get { return itemsAll; }
	}

	/// <summary>
	/// Used slots are counted from itemsAll, not the filtered list: each chest copy counts, other
	/// items count once if owned. For example, two chest entries of 3 plus one gem make 7, so an
	/// eighth slot admits one more chest.
	/// </summary>
	public bool HasFreeSlotForItem(InventoryItemInfo item) {
		
		int itemsCount = 0;
		foreach(InventoryItemInfo ii in itemsAll) {
			if(ii.itemType == Saga.Common.RewardItemType.Chest) {
				itemsCount += ii.itemCount;
			}
			else if(ii.itemCount > 0) {
				itemsCount += 1;
			}
		}
		
		if (item.itemType == Saga.Common.RewardItemType.Chest) {
			return (itemsCount + 1) <= this.inventorySlotsCount;
		} else {
			if ((itemsCount + 1) <= this.inventorySlotsCount) {
				return true;
			} else {
				return itemsAll.Find( obj => obj.Id.Equals(item.Id)) != null;
			}
		}
	}
	
	void Awake() {
		VaultPlayerItemsAssambler.self = this;
		scrollView.del_ItemsCount = new delItemsCount(InventoryItemsCount);
		scrollView.del_SetItemAtRow = new delSetItemAtRow(InventorySetItemAtRow);
	}

	void OnDestroy() {
		VaultPlayerItemsAssambler.self = null;
		// Unhooks the delegates so the scroll view stops calling into this destroyed component.
		scrollView.del_ItemsCount = null;
		scrollView.del_SetItemAtRow = null;
	}
	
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

		ALTEVEL.Utils.print("iventory received item of type : " + item.itemType);


		// The first if stands apart from the else-if chain, but a chest fails every later test and
		// stays in category 1. Gems go to 2 and keys to 3. GroupDropMultiplier matches nothing and
		// keeps the default, category 1.
		VaultButton.Action newCategory = VaultButton.Action.ShowItemsCategory1;

		if(item.itemType == Saga.Common.RewardItemType.Chest) {
			newCategory = VaultButton.Action.ShowItemsCategory1;
		}
		if(item.itemType == Saga.Common.RewardItemType.Gem) {
			newCategory = VaultButton.Action.ShowItemsCategory2;
		}
		else if(item.itemType == Saga.Common.RewardItemType.Key) {
			newCategory = VaultButton.Action.ShowItemsCategory3;
		}
		else if(item.itemType != Saga.Common.RewardItemType.Chest &&
		        item.itemType != Saga.Common.RewardItemType.Gem &&
		        item.itemType != Saga.Common.RewardItemType.Key &&
		        item.itemType != Saga.Common.RewardItemType.GroupDropMultiplier) {
			newCategory = VaultButton.Action.ShowItemsCategory4;
		}

		// switch to new category
		if(newCategory != category) {
			category = newCategory;
			SceneVault.self.ButtonClick(category);
		}
		else {
			Refresh();
		}
	}

	/// <summary>
	/// A count reaching zero hides the entry. Refresh may then switch category if the current one
	/// empties.
	/// </summary>
	public void RemoveItem(InventoryItemInfo item, int count = 1) {
		item.itemCount -= count;
		Refresh();
	}

	private int InventoryItemsCount() {
		// Rows are at least 3 and at most 20: 0 items give 3, 17 give 4, and 120 give 20.
		rowsCount = items == null ? 3 : Mathf.Clamp(Mathf.Max(3, Mathf.CeilToInt(items.Count / (float)itemsPerRow)), 3, 20);
		return rowsCount;
	}

	private void InventorySetItemAtRow(GameObject item, int row) {
		for (int i = 0; i < itemsPerRow; i++) {
			int itemIndex = (row * itemsPerRow) + i;
			item.transform.GetChild(i).GetComponent<VaultItemUI>().SetItem(items != null && items.Count > itemIndex ? items[itemIndex] : null, itemIndex);
		}
	}

	public void Refresh() {
		ShowCategory(category);
	}

	public void SetItems(InventoryItemInfoList items, int inventorySlotsCount, List<string> equippedItemIds) {
		this.itemsAll = items;
		this.inventorySlotsCount = inventorySlotsCount;
		this.equippedItemIds = equippedItemIds;

		ShowCategory(category);
	}
	
	public void ShowCategory(VaultButton.Action category) {


		// Remembered so that Refresh and AddItem compare against the category last shown.
		this.category = category;
		
		items.Clear();
		
		bool category1_active = false;
		bool category2_active = false;
		bool category3_active = false;
		bool category4_active = false;

		foreach(InventoryItemInfo ii in itemsAll) {
			if(ii.itemCount != 0) {

				// These flags record which categories have anything to show. The chest flag is set
				// only if some copies remain unequipped, and SpecialDropMultiplier entries never
				// set the category 4 flag.
				if (ii.itemType == Saga.Common.RewardItemType.Chest   && category1_active == false 
				                     && equippedItemIds.FindAll( (string obj) => {return obj.Equals(ii.Id.ToString());}).Count <  ii.itemCount) {

					category1_active = true;
				}
				else if (ii.itemType == Saga.Common.RewardItemType.Gem && category2_active == false) {
					category2_active = true;
				}
				else if (ii.itemType == Saga.Common.RewardItemType.Key && category3_active == false) {
					category3_active = true;
				}
				else if (ii.itemType != Saga.Common.RewardItemType.Chest &&
				         ii.itemType != Saga.Common.RewardItemType.Gem &&
				         ii.itemType != Saga.Common.RewardItemType.Key &&
				         ii.itemType != Saga.Common.RewardItemType.GroupDropMultiplier &&
				         ii.itemType != Saga.Common.RewardItemType.SpecialDropMultiplier &&
				         category4_active == false) {
					
					category4_active = true;
				}

				// Three copies with the Id listed twice in equippedItemIds add one tile; if
				// equipped copies reach itemCount, none are added.
				if (category == VaultButton.Action.ShowItemsCategory1 && ii.itemType == Saga.Common.RewardItemType.Chest) {
					
					// skip items that are equipped
					int equippedItemsCount = equippedItemIds.FindAll( (string obj) => {return obj.Equals(ii.Id.ToString());}).Count;
					for(int i=0; i<ii.itemCount-equippedItemsCount; i++) {
						items.Add(ii);
					}
					
				}
				else if (category == VaultButton.Action.ShowItemsCategory2 && ii.itemType == Saga.Common.RewardItemType.Gem) {
					items.Add(ii);
				}
				else if (category == VaultButton.Action.ShowItemsCategory3 && ii.itemType == Saga.Common.RewardItemType.Key) {
					items.Add(ii);
				}
				else if (category == VaultButton.Action.ShowItemsCategory4 &&
				         ii.itemType != Saga.Common.RewardItemType.Chest &&
				         ii.itemType != Saga.Common.RewardItemType.Gem &&
				         ii.itemType != Saga.Common.RewardItemType.Key &&
				         ii.itemType != Saga.Common.RewardItemType.GroupDropMultiplier) {
					
					items.Add(ii);
				}
			}
		}
		
		// Each newly shown category starts at the top.
		scrollView.SetScrollPosition(0); // force reset
		scrollView.ReloadData();

		// An empty non-chest category hands control back to category 1, and the rest of this pass
		// is skipped.
		if(category != VaultButton.Action.ShowItemsCategory1 && this.ItemsCountOnActiveCategory == 0) {
			SceneVault.self.ButtonClick(VaultButton.Action.ShowItemsCategory1);
			return;
		}

		// An empty chest category moves to the first active one in order 2, 3, 4. If none is
		// active, it falls through to the empty-inventory view.
		if(this.ItemsCountOnActiveCategory == 0) {

			if(category1_active) {
				SceneVault.self.ButtonClick(VaultButton.Action.ShowItemsCategory1);
				return;
			}
			
			else if(category2_active) {
				SceneVault.self.ButtonClick(VaultButton.Action.ShowItemsCategory2);
				return;
			}
			
			else if(category3_active) {
				SceneVault.self.ButtonClick(VaultButton.Action.ShowItemsCategory3);
				return;
			}
			else if(category4_active) {
				SceneVault.self.ButtonClick(VaultButton.Action.ShowItemsCategory4);
				return;
			}
		}


		// The no-items label replaces the scroll view only when every category is empty.
		if(!category1_active && !category2_active && !category3_active && !category4_active) {
			lb_no_items.SetActive(true);
			scrollView.gameObject.SetActive(false);
		}
		else {
			lb_no_items.SetActive(false);
			scrollView.gameObject.SetActive(true);
		}

		if(this.ItemsCountOnActiveCategory == 0) {
			// Clears the tile selection when nothing is listed.
			VaultItemUI.SelectedInventoryIndex = -1;
		}
		
		// Buttons are enabled per flag, and only the current category's button is highlighted.
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory1).Active = category1_active;
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory2).Active = category2_active;
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory3).Active = category3_active;
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory4).Active = category4_active;
		
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory1).Highlighted = category == VaultButton.Action.ShowItemsCategory1;
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory2).Highlighted = category == VaultButton.Action.ShowItemsCategory2;
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory3).Highlighted = category == VaultButton.Action.ShowItemsCategory3;
		VaultButton.GetByAction(VaultButton.Action.ShowItemsCategory4).Highlighted = category == VaultButton.Action.ShowItemsCategory4;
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
	/// Counts tiles, so a chest with itemCount 3 counts three times.
	/// </summary>
	public int ItemsCountOnActiveCategory {
		get {
			return items.Count;
		}
	}
}
