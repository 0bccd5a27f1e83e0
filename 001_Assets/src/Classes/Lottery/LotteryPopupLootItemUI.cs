/*
 * Displays one loot entry in the popup's scroll list and fades it in with a delay set by its row
 * index. Every live instance is kept in a static list, so ClearAll can hide all rows and mark them
 * empty, and the next SetItem replays the fade.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Saga.Common;
using ALTEVEL;

public class LotteryPopupLootItemUI : MonoBehaviour {

	/// <summary>
	/// Filled in Awake and emptied in OnDestroy; LotteryPopupLoot uses its count for the scroll
	/// delay.
	/// </summary>
	public static List<LotteryPopupLootItemUI> items = new List<LotteryPopupLootItemUI>();

	public static void ClearAll () {
		for(int i=0; i<items.Count; i++) {
			ALTEVEL.Utils.FadeRecursive(items[i].transform, false, 0);
			items[i].item = null;
		}
	}

	void Awake () {
		items.Add(this);
		ALTEVEL.Utils.FadeRecursive(transform, false, 0);
	}

	void OnDestroy () {
		items.Remove(this);
	}

	public SpriteRenderer icon;
	public TextMeshPro lb_title;
	public TextMeshPro lb_item_lvl;
	public TextMeshPro lb_count;
	public TextMeshPro lb_desc;
	public tk2dBaseSprite rarity;

	InventoryItemInfo item = null;

	/// <summary>
	/// The fade runs only when the row was empty, so rebinding a shown row keeps it visible.
	/// Example: row 3 starts fading in after 0.9 s and takes 0.4 s.
	/// </summary>
	public void SetItem (InventoryItemInfo item, int index) {
		if(this.item == null) {
			ALTEVEL.Utils.FadeRecursive(transform, false, 0);
			TweenEngine.Instance.InvokeDelayed(()=> {
				ALTEVEL.Utils.FadeRecursive(transform, true, 0.4f);
				return false;
			}, index * 0.3f);
		}

		this.item = item;
		ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType (item));

		lb_title.text = ALTEVEL.Utils.GetItemTitle (item.name);
		lb_desc.text = item.itemType == RewardItemType.Equipment ? string.Join(" , ", ALTEVEL.Utils.GetEquipmentDesc(item)) : LocalLang.findTextWithStringId(item.description);

		setCount(item);

		lb_item_lvl.text = item.itemType == RewardItemType.Equipment ? LocalLang.findTextWithStringId("squad_lvl")+" " + item.Level.ToString() : string.Empty;

		ALTEVEL.Utils.SetRarity(rarity, item.itemType, item.rarity);
	}

	/// <summary>
	/// Counts of 1 or less show nothing: 250 currency shows "250", while a single item shows blank.
	/// </summary>
	void setCount (InventoryItemInfo item) {
		if(item.itemType == RewardItemType.Currency) {
			lb_count.text = item.currency.count > 1 ? item.currency.count.ToString() : string.Empty;
		} else {
			lb_count.text = item.itemCount > 1 ? item.itemCount.ToString() : string.Empty;
		}
	}
}
