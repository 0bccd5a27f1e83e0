/*
 * Runs the shop. On Enter it fetches the full item list from the server, then clicks a category
 * button to fill one of two scroll views. A confirmed purchase in ShopBuyItemPopup calls
 * AddBoughtItems, which deducts gems locally and adds to a per-item tally. Those tallies reach the
 * server only when the player leaves through the top menu, where they are queued as a single
 * ShopSave request.
 */
using ALTEVEL;
using System.Collections.Generic;
using UnityEngine;

public class SceneShop : Chamber
{
	public AEScrollViewHandler scrollViewConsumables, scrollViewEssences;
	public GameObject categoryButtons;
	public tk2dSprite shop_icon;

	public static SceneShop self = null;
	public static bool showConsumablesFirst = false;

	/// <summary>
	/// itemsAll holds the server's full list. items (consumables) and itemsEssences are filtered
	/// views, rebuilt from itemsAll by RefreshTableView.
	/// </summary>
	InventoryItemInfoList itemsAll = new InventoryItemInfoList();
	InventoryItemInfoList items = new InventoryItemInfoList();
	InventoryItemInfoList itemsEssences = new InventoryItemInfoList();
	/// <summary>
	/// These map item ID to quantity. boughtItems adds the chosen count for consumables;
	/// boughtEssPacks adds 1 for each pack purchase.
	/// </summary>
	Dictionary<string, int> boughtItems = new Dictionary<string, int>();
	Dictionary<string, int> boughtEssPacks = new Dictionary<string, int>();
	ShopButton.Action category = ShopButton.Action.ShowCategory1;

	protected override void Awake()
	{
		base.Awake();

		self = this;
    }

	protected override void Start()
	{
		base.Start();

        // The scroll views read the filtered lists through these callbacks whenever they reload.
        // Refreshing a view therefore only means refilling the list and calling ReloadData.
        scrollViewConsumables.del_ItemsCount = () => { return items.Count; };
        scrollViewConsumables.del_SetItemAtRow = (GameObject item, int index) =>
        {
            item.GetComponent<ShopItemUI>().SetItem(items[index]);
        };
        scrollViewEssences.del_ItemsCount = () => { return itemsEssences.Count; };
        scrollViewEssences.del_SetItemAtRow = (GameObject item, int index) =>
        {
            item.GetComponent<ShopEssenceItemUI>().SetItem(itemsEssences[index]);
        };
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		self = null;
	}

	protected override void Enter()
	{
		// Every list and tally is cleared here, so nothing from a previous Enter carries over.
		itemsAll.Clear();
		items.Clear();
		itemsEssences.Clear();
		boughtItems.Clear();
		boughtEssPacks.Clear();
        category = ShopButton.Action.ShowCategory1;

        // This subscription is paired with the removal in Exit; without that removal, handlers
        // would pile up on every visit.
        BuyPremiumPopUp.Instance.Popup.OnDidHide += pop_buy_premium_on_did_hide;


		// Runs when the player leaves through the top menu. If anything was bought, it logs the
		// gem spend for each item as quantity × costGems (3 bought at 20 gems logs 60) and queues
		// both tallies. Otherwise it only loads the last level. Every tallied ID must still be in
		// itemsAll, because the result of Find is dereferenced.
		AETopMenu.OnLeaveSceneDelegated = delegate ()
		{

			if (boughtItems.Count > 0 || boughtEssPacks.Count > 0)
			{
				// Log Analitics

				ItemIDCountList list = new ItemIDCountList();

				foreach (var kvp in boughtItems)
				{
					GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", kvp.Key, 
						kvp.Value * itemsAll.Find(obj => obj.itemID.Equals(kvp.Key)).costGems);

					list.Add(new ItemIDCount(kvp.Key, kvp.Value));
				}
                
                ItemIDCountList listEss = new ItemIDCountList();

                foreach (var kvp in boughtEssPacks)
				{
					GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", kvp.Key, 
						kvp.Value * itemsAll.Find(obj => obj.itemID.Equals(kvp.Key)).costGems);

                    listEss.Add(new ItemIDCount(kvp.Key, kvp.Value));
                }

                // The save is appended to the shared request here, not sent.
                UnifiedRequest.Instance.AppendRequest(
                    RequestMode.ShopSave
                );
                UnifiedRequest.Instance.AppendInputField(InputParam.BuyItems, list);
				UnifiedRequest.Instance.AppendInputField(InputParam.BuyPackItems, listEss);
				Utils.LoadLastLevel();
            }
            else
				Utils.LoadLastLevel();
		};

		// base.Enter runs only inside the server reply, so the chamber is entered after itemsAll
		// is filled. finilize is called last, once the first category is shown.
		AETopMenu.self.RequestData(delegate(voidEmpty finilize)
        {
			UnifiedRequest.Instance.AppendRequest(
				RequestMode.ShopItems
			);
			UnifiedRequest.Instance.Send(delegate (UnifiedRequest.Output data)
			{
				itemsAll = data.ShopItems.items;

				base.Enter();
				// CancelBuy is not a category, so the click that follows always passes the
				// category != action check in ButtonClick and runs switch_category. That call
				// un-highlights the CancelBuy button, so a ShopButton with that action has to be
				// registered.
				category = ShopButton.Action.CancelBuy;
				// Category1 shows consumables and Category2 shows essence packs; the static flag
				// picks which one opens first.
				ShopButton.FindByAction(showConsumablesFirst ? ShopButton.Action.ShowCategory1 : ShopButton.Action.ShowCategory2).PerformClick();
				finilize();
			});
		});
    }

	protected override void Exit()
	{
		BuyPremiumPopUp.Instance.Popup.OnDidHide -= pop_buy_premium_on_did_hide;

		base.Exit();
	}

	void switch_category(ShopButton.Action newCategory)
	{
		// Both the old and the new category need a registered ShopButton, because FindByAction
		// returns null otherwise.
		ShopButton.FindByAction(category).Highlighted = false;
		category = newCategory;
		ShopButton.FindByAction(category).Highlighted = true;

		// Both scroll views go back to the top whenever the category changes.
		scrollViewConsumables.SetScrollPosition(0f);
		scrollViewEssences.SetScrollPosition(0f);
		RefreshTableView();
	}

	void RefreshTableView()
	{
		// Only Category1 and Category2 refill a list. Any other category, such as ShowCategory3,
		// leaves both lists empty and changes neither view's visibility.
		items.Clear();
		itemsEssences.Clear();

        switch (category)
        {
            case ShopButton.Action.ShowCategory1:
				shop_icon.SetSprite("shop_text_icon");
                foreach (var item in itemsAll)
                    if (item.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE)
                        items.Add(item);

				scrollViewEssences.gameObject.SetActive(false);
				scrollViewConsumables.gameObject.SetActive(true);
                scrollViewConsumables.ReloadData();
                break;
            case ShopButton.Action.ShowCategory2:
				shop_icon.SetSprite("shop_icon_ess_packs");
                foreach (var item in itemsAll)
                    if (item.itemType == Saga.Common.RewardItemType.ESSENCE)
                        itemsEssences.Add(item);

				scrollViewConsumables.gameObject.SetActive(false);
				scrollViewEssences.gameObject.SetActive(true);
                scrollViewEssences.ReloadData();
                break;
        }
	}

	/// <summary>
	/// Redraws every row once the premium-purchase popup has closed.
	/// </summary>
	void pop_buy_premium_on_did_hide()
	{
		scrollViewConsumables.ReloadData();
		scrollViewEssences.ReloadData();
	}

	/// <summary>
	/// Charges the purchase against the gem count shown in the top menu and records it. A
	/// consumable costs count × costGems: 3 at 20 gems is 60. Any other item costs a single
	/// costGems, whatever count is passed. itemId must exist in itemsAll, or targetItem is null.
	/// </summary>
	public void AddBoughtItems(string itemId, int count)
	{
		var targetItem = itemsAll.Find(obj => obj.itemID == itemId);

		GA.FirstPurchaseForGemsAndAfterGemsPurchase(targetItem.itemID, targetItem.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE ? count * targetItem.costGems : targetItem.costGems);

		Utils.print("add bought item : " + targetItem.ToJSON.ToString());

		AESoundManager.Instance.PlaySFX("buy_with_gems", false, 0f);
		AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - (targetItem.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE ? count * targetItem.costGems : targetItem.costGems), true);

        if (targetItem.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE)
        {
            if (boughtItems.ContainsKey(itemId))
                boughtItems[itemId] += count;
            else
                boughtItems.Add(itemId, count);

			Utils.print("added to consumables");
		}
        else
        {
            // Essence packs add 1 per purchase; the count argument is used only for consumables.
            if (boughtEssPacks.ContainsKey(itemId))
                boughtEssPacks[itemId]++;
            else
                boughtEssPacks.Add(itemId, 1);

			Utils.print("added to essences");
        }

        RefreshTableView();
	}


	/**************************************************************************/
	// BUTONS

	public void ButtonClick(ShopButton.Action action)
	{
		switch (action)
		{
			case ShopButton.Action.BuyItem:
				ShopBuyItemPopup.self.DoBuyItems();
				AEPopup.GetPopUpByID("buy_item").Hide();
				break;
			case ShopButton.Action.CancelBuy:
				AEPopup.GetPopUpByID("buy_item").Hide();
				break;
			case ShopButton.Action.ShowCategory1:
			case ShopButton.Action.ShowCategory2:
			case ShopButton.Action.ShowCategory3:
				if (category != action)
					switch_category(action);
				break;
		}
	}
}
