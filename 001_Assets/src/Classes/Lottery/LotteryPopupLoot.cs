/*
 * Runs the loot popup shown after a chest opens. Show logs analytics and registers equipment for
 * the dropped items, shows the tier's chest skeleton playing "idle3", stores the items, and opens
 * the AEPopup. The popup's show and hide events bind the scroll view to these items and keep
 * scrolling off while rows fade in. On hide they unbind, reset the scroll and clear the row
 * components. LotteryPopupLootButton reaches this popup through self.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;
using Saga.Common;

public class LotteryPopupLoot : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static LotteryPopupLoot self;

	public AEScrollViewHandler scroll;
	public Transform top_anim;
	public SkeletonAnimation anim_bronze_sample;
	public SkeletonAnimation anim_silver_sample;
	public SkeletonAnimation anim_gold_sample;
	public SkeletonAnimation anim_diamond_sample;

	public AEPopup Pop { get; private set; }

	SkeletonAnimation anim_bronze;
	SkeletonAnimation anim_silver;
	SkeletonAnimation anim_gold;
	SkeletonAnimation anim_diamond;

	/// <summary>
	/// Loot and tier from the last Show, read by the scroll delegates and OnDidHide.
	/// </summary>
	InventoryItemInfoList items;
	Saga.Common.MiscItemKeyType keyType;

	void Awake () {
		self = this;
		Pop = GetComponent<AEPopup>();
		Pop.OnWillShow += OnWillShow;
		Pop.OnDidShow += OnDidShow;
		Pop.OnWillHide += OnWillHide;
		Pop.OnDidHide += OnDidHide;
	}

	void OnDestroy() {
		self = null;
	}

	/// <summary>
	/// Row count delegate for the scroll view; it gives zero before any Show.
	/// </summary>
	int ItemsCount() {
		return items != null ? items.Count : 0;
	}

	void SetItemAtRow(GameObject obj, int index) {
		obj.GetComponent<LotteryPopupLootItemUI>().SetItem(items[index], index);
	}

	/// <summary>
	/// Scrolling stays off until the rows have had time to fade in; see OnDidShow.
	/// </summary>
	void OnWillShow () {
		scroll.ScrollView.enabled = false;
	}

	/// <summary>
	/// Delegates are bound only while the popup is visible. Scrolling is re-enabled after 0.3 s per
	/// registered row component, matching the 0.3 s per index stagger in
	/// LotteryPopupLootItemUI.SetItem; for example, 5 components give 1.5 s.
	/// </summary>
	void OnDidShow () {
		scroll.del_ItemsCount = ItemsCount;
		scroll.del_SetItemAtRow = SetItemAtRow;
		scroll.ReloadData();
		TweenEngine.Instance.InvokeDelayed(()=> {
			scroll.ScrollView.enabled = true;
			return false;
		}, 0.3f * LotteryPopupLootItemUI.items.Count);
	}

	/// <summary>
	/// Delegates are cleared so the scroll view has no item source while hidden.
	/// </summary>
	void OnWillHide () {
		scroll.del_ItemsCount = null;
		scroll.del_SetItemAtRow = null;
	}

	/// <summary>
	/// Hides the last tier's skeleton and scrolls back to the first row. It then resets every row
	/// so the next Show fades them in again.
	/// </summary>
	void OnDidHide () {
		GetAnimForKey(keyType).gameObject.SetActive (false);
		scroll.SetScrollToItem (0);
		LotteryPopupLootItemUI.ClearAll ();
	}

	/// <summary>
	/// Logs a drop event per item, using the currency count for currency and the item count
	/// otherwise. Diamond currency adds a gems event, and equipment ids go to NewEquipmentManager;
	/// other cases get no further handling here.
	/// </summary>
	void drop (InventoryItemInfoList items) {
		for(int i=0; i<items.Count; i++) {
			InventoryItemInfo item = items[i];
			// GOOGLE ANALYTICS 
			if(item.itemType == RewardItemType.Currency) {
				GoogleAnaliticsComponent.Instance.LogEvent("drop", "treasury", item.itemID, item.currency.count);
			} else {
				GoogleAnaliticsComponent.Instance.LogEvent("drop", "treasury", item.itemID, item.itemCount);
			}
			// GOOGLE ANALYTICS END
			switch(item.itemType) {
			case RewardItemType.Currency:
					switch(item.currency.currencyType) {
						// GOOGLE ANALYTICS 
						case Saga.Common.CurrencyType.Diammonds: GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "given", "faucet_drop_treasury", item.currency.count); break;
					case Saga.Common.CurrencyType.Gold: 
						break;
					}
					break;
					case RewardItemType.Equipment: NewEquipmentManager.Instance.AddEqupimentIDs(new string[]{(string)item.Id}); break;
			}
		}
	}

	/// <summary>
	/// Lazily creates and caches each tier's looping skeleton under top_anim with a per-tier offset
	/// and scale; keys outside the four tiers give null.
	/// </summary>
	SkeletonAnimation GetAnimForKey(Saga.Common.MiscItemKeyType key) {
		switch(key) {
			case Saga.Common.MiscItemKeyType.Bronze: {
				if (anim_bronze == null) {
					anim_bronze = Instantiate<SkeletonAnimation>(anim_bronze_sample);
					anim_bronze.transform.parent = top_anim;
					anim_bronze.transform.localPosition = new Vector3(0, -4.25f, -0.01f);
					anim_bronze.transform.localScale = Vector3.one * 0.6f;
					anim_bronze.loop = true;
				}
				return anim_bronze;
			}
			case Saga.Common.MiscItemKeyType.Silver: {
				if (anim_silver == null) {
					anim_silver = Instantiate<SkeletonAnimation>(anim_silver_sample);
					anim_silver.transform.parent = top_anim;
					anim_silver.transform.localPosition = new Vector3(0, -5.4f, -0.01f);
					anim_silver.transform.localScale = Vector3.one * 0.75f;
					anim_silver.loop = true;
				}
				return anim_silver;
			}
			case Saga.Common.MiscItemKeyType.Gold: {
				if (anim_gold == null) {
					anim_gold = Instantiate<SkeletonAnimation>(anim_gold_sample);
					anim_gold.transform.parent = top_anim;
					anim_gold.transform.localPosition = new Vector3(0, -5.24f, -0.01f);
					anim_gold.transform.localScale = Vector3.one * 0.45f;
					anim_gold.loop = true;
				}
				return anim_gold;
			}
			case Saga.Common.MiscItemKeyType.Diamond: {
				if (anim_diamond == null) {
					anim_diamond = Instantiate<SkeletonAnimation>(anim_diamond_sample);
					anim_diamond.transform.parent = top_anim;
					anim_diamond.transform.localPosition = new Vector3(0, -4.9f, -0.01f);
					anim_diamond.transform.localScale = Vector3.one * 0.56f;
					anim_diamond.loop = true;
				}
				return anim_diamond;
			}
		}
		return null;
	}

	/// <summary>
	/// drop runs on every Show call, before the popup opens. Both fields are set before Pop.Show so
	/// the show events read the new items.
	/// </summary>
	public void Show(InventoryItemInfoList items, Saga.Common.MiscItemKeyType keyType) {
		drop (items);
		// GOOGLE ANALYTICS 
		GoogleAnaliticsComponent.Instance.LogEvent("treasury", "open_chest", keyType.ToString().ToLower(), 1);
		// GOOGLE ANALYTICS END
		SkeletonAnimation anim = GetAnimForKey (keyType);
		anim.gameObject.SetActive (true);
		anim.AnimationName = "idle3";
		this.items = items;
		this.keyType = keyType;
		Pop.Show();
	}
	
	/// <summary>
	/// The only action, DismissPopup, hides the popup.
	/// </summary>
	public void ButtonClick (LotteryPopupLootButton.Action action) {
		switch(action) {
		case LotteryPopupLootButton.Action.DismissPopup:
			Pop.Hide();
			break;
		}
	}
}
