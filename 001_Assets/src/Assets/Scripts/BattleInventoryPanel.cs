/*
 * Fixed row of inventory slots filled in order from an item list. Using an item lowers its count,
 * then the panel collects the slots still holding a positive count and refills from the first
 * slot. Spent items drop out and the rest close the gap: with counts 2, 1, 3, using the middle
 * item leaves 2, 3 and the third slot empty.
 */
using UnityEngine;
using Saga.Database.Entities;

public class BattleInventoryPanel : MonoBehaviour {
	public BattleInventoryItem[] items;
    public SpriteManager spriteManager;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void clear() {

	}

	public void initWithItemInfoList(InventoryItemInfoList list) {
		int i = 0;
		foreach(BattleInventoryItem item in items) {
			// Each slot gets its panel here, which setItemInfo needs for sprite lookup.
			item.panel = this;

			InventoryItemInfo itemInfo = null;
			// Slots past the end of the list get null and show as empty.
			if(i < list.Count) {
				itemInfo = list[i];
			}
			item.setItemInfo(itemInfo);
			i++;
		}
	}

	public BattleInventoryItem findItemByInfo(InventoryItemInfo info) {
		foreach(BattleInventoryItem item in items) {
			// Compared by reference, so only the exact info object placed in a slot matches.
			if((object)item.itemInfo == (object)info) {
				return item;
			}
		}

		return null;
	}

	public InventoryItemInfoList collectItemInfoList() {
		InventoryItemInfoList list = new InventoryItemInfoList();

		foreach(BattleInventoryItem item in items) {
			if(item.itemInfo != null && item.itemInfo.itemCount > 0) {
				list.Add(item.itemInfo);
			}
		}

		return list;
	}

	public void rearrangeItems() {
		InventoryItemInfoList list = collectItemInfoList();
		initWithItemInfoList (list);
	}

	public void updateItemUsed(InventoryItemInfo info) {
		BattleInventoryItem item = findItemByInfo (info);
		if(item != null) {
			// This lowers the count on the shared info object itself; an info found in no slot
			// still triggers a rearrange.
			item.itemInfo.itemCount--;
		}
		rearrangeItems ();
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	void OnTouchEnded(Vector2 touchPosition) {

	}
}
