/*
 * Runs the inventory scene. It loads inventory and party data on entry, handles the scene's
 * buttons, and applies equip, unequip and sell actions to the UI and to local state. Changes are
 * kept locally as sold items, broken items, used items and equip toggles, and become server
 * requests only when the top menu leaves the scene. Enter resets that state and holds back base
 * entry until the data request returns. On leaving, OnLeaveSceneDelegated first waits for any
 * used-item request, then appends the sell, break and equip-toggle requests and loads the last
 * level.
 */
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using TMPro;
using UnityEngine;
using ALTEVEL;
using Saga.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

// * Using
// == SceneManager.Instance.FindChamber<SceneInventory>()
// DESC:
// Chamber for inventory scene. Has only one instance for whole application.
// If you want to call something in SceneInventory do it with
// "self" static field

public class SceneInventory : Chamber
{
    public static SceneInventory self;

    public GameObject squad, squad_bg;
    public GameObject item_info;
    public InventoryCollectionItemInfo item_collection;

    public BattleStatsCalculator battleStatCalc = null;
    public InventoryItemInfoBox itemInfoBox = null;
    public AEUnitInfoBox unitInfoBox = null;

    [HideInInspector]
    public bool hasUsedItem;
    /// <summary>
    /// Maps item ID to the count used during this visit. It is sent on leaving only when
    /// hasUsedItem is set.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, int> usedItems = new Dictionary<string, int>();
    [HideInInspector]
    public ItemIDCountList breakItems = new ItemIDCountList();

    /// <summary>
    /// Item category currently shown. ButtonClick ignores a press of this same action.
    /// </summary>
    [HideInInspector]
    public InventoryButton.Action itemsCategory = InventoryButton.Action.ShowItemsCategory1;

    /// <summary>
    /// Snapshot of equipped items taken when the data loads. On leaving it is compared with the
    /// final party to build the equip and unequip lists.
    /// </summary>
    InventoryToogleEquipedItems equipToogleItems;

    /// <summary>
    /// Items sold during this visit, merged by item ID and sent as one request on leaving.
    /// </summary>
    InventoryItemSellInfoList soldItems = new InventoryItemSellInfoList();   

    #region INIT_MONO
    
    protected override void Awake()
    {
        base.Awake();
        self = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        self = null;
    }

    #endregion

    /// <summary>
    /// Resets per-visit state, clears both assemblers, then asks the top menu to fetch data.
    /// requestTopMenuData is passed as the loader, so base.Enter runs only after the data arrives.
    /// </summary>
    protected override void Enter()
    {
        // reset all custom things
        usedItems.Clear();
        breakItems.Clear();
        itemsCategory = InventoryButton.Action.ShowItemsCategory1;
        soldItems = new InventoryItemSellInfoList();
        equipToogleItems = null;

        //add dependencies
        InventoryItemAssambler.self.Clear();
        InventoryUnitAssambler.self.Clear();

        item_collection.gameObject.SetActive(false);

        unitInfoBox.Hide();

        // The top menu calls back here when the player leaves, so pending changes go out first.
        AETopMenu.OnLeaveSceneDelegated = OnLeaveSceneDelegated;

        AETopMenu.self.RequestData(requestTopMenuData);
    }

    protected override void Exit()
    {
        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory1).PerformClick();

        base.Exit();
    }

    void requestTopMenuData(voidEmpty finilize)
    {
        // Inventory and party are fetched in one combined request.
        UnifiedRequest.Instance.AppendRequest(RequestMode.PlayerInventory, RequestMode.PlayerParty);
        UnifiedRequest.Instance.Send((data) =>
        {
            // prepare data for scene inventory
            base.Enter();
            // base.Enter, just above, was held back until this point, so the scene enters only
            // once inventory and squad data are ready.
            var invRes = UnifiedRequest.Data.Inventory;
            var unitList = UnifiedRequest.Data.Squad.units;
            Utils.SetUnitsEquipment(unitList, invRes.items);

            equipToogleItems = new InventoryToogleEquipedItems();
            // Initial equip snapshot. ToogleEquiped compares against it when the player leaves.
            equipToogleItems.GetInitial(unitList);
            InventoryItemAssambler.self.SetItems(invRes);
            InventoryUnitAssambler.self.SetUnitsAndBattleSlots(
                UnifiedRequest.Data.Squad);

            // receive data and proceed
            finilize();

            // The scene opens on the current unit's info panel.
            InventoryButton.GetButtonByAction(InventoryButton.Action.ShowUnitInfo).PerformClick();

            

            TweenEngine.Instance.InvokeDelayed(() =>
            {
                // After a short delay, replays the current tutorial step unless the tutorial is
                // complete or the step is State_07_033.
                if (!TutorialManager.Instance.TutorialComplete 
                    && TutorialManager.Instance.CurrentStep != TutorialStep.State_07_033)
                {
                    TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.CurrentStep);
                }

                return false;
            }, 0.1f);

            TweenEngine.Instance.InvokeDelayed(() =>
            {
                // One-time hint. If the player owns at least two collection items, the first list
                // item is selected, the flag is stored so the hint is not repeated, and the
                // sell/break tooltip points at the info box.
                if (!UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_sellbreak))
                {
                    if (invRes.items.FindAll((obj) => { return obj.itemType == RewardItemType.Collection; }).Count >= 2)
                    {
                        InventoryItemUI.FindByIndex(0).PerformClick();
                        UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_sellbreak, true);
                        TutorialBehaviour.self.ShowSellBreakToolTip(self.itemInfoBox.transform);
                    }
                }
                return false;
            }, 0.1f);
        });
    }

    #region DATABASE_DATA_OPERATIONS

    void ToogleEquiped()
    {
        // Reads the party's final equipment and builds the equip and unequip lists against the
        // initial snapshot.
        equipToogleItems.GetFinal(InventoryUnitAssambler.self.party.units);
        equipToogleItems.PrepareLists();

		// The toggle request is appended only when something changed. Both branches end by loading
		// the last level, and nothing here calls Send.
		if (equipToogleItems.EquipItems.Count != 0 || equipToogleItems.UnequipItems.Count != 0)
		{
	        UnifiedRequest.Instance.AppendRequest(RequestMode.ToogleItemsEquiped);

	        if (equipToogleItems.EquipItems.Count != 0)
	            UnifiedRequest.Instance.AppendInputField(InputParam.EquipedItems, equipToogleItems.EquipItems);

	        if (equipToogleItems.UnequipItems.Count != 0)
	            UnifiedRequest.Instance.AppendInputField(InputParam.UnequipedItems, equipToogleItems.UnequipItems);

            Utils.LoadLastLevel();
		}
        else
        {
            Utils.LoadLastLevel();
        }
    }

    //check wether player used some items, in that case wait for response
    void OnUsedItem(voidEmpty finilize)
    {
        // When items were used, leaving waits for the use request and continues only when its
        // status is Received. Otherwise it continues at once.
        if (hasUsedItem)
            RequestInventoryUseItem.New(PlayerInfo.sharedInstance.playerId, usedItems, battleStatCalc.Slots, request =>
                {
                    if (request.status == SagaRequest.Status.Received)
                    {
                        finilize();
                    }
                });
        else
        {
            finilize();
        }
    }
   

    void SellItems()
    {
        // Appends a sell request with the player ID only when something was sold. Like BreakItems,
        // it adds to the pending combined request without sending it.
        if (soldItems.Count != 0)
        {
            UnifiedRequest.Instance.AppendRequest(RequestMode.SellItems);
            UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
            UnifiedRequest.Instance.AppendInputField(InputParam.SellItems, Utils.GetSoldItems(soldItems));
        }
    }

    void BreakItems()
    {
        if (breakItems.Count != 0)
        {
            UnifiedRequest.Instance.AppendRequest(RequestMode.BreakItems);
            UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
            UnifiedRequest.Instance.AppendInputField(InputParam.BreakItems, breakItems);
        }
    }

    /// <summary>
    /// Order matters here. New-equipment marks are cleared and used items are settled first. Then
    /// the sell and break requests are appended, and the equip toggle runs and loads the last
    /// level.
    /// </summary>
    void OnLeaveSceneDelegated()
    {
        NewEquipmentManager.Instance.Clear();

        OnUsedItem(() => {
        SellItems();
        BreakItems();

        ToogleEquiped();
        });
    }

    #endregion

    #region SWITCH_MENU_CATEGORIES

    /// <summary>
    /// Turns off slot glows on the current unit, shows the chosen category scrolled to the top, and
    /// auto-selects its first item.
    /// </summary>
    void switch_category(InventoryButton.Action category)
    {
        InventoryUnitUI.FindByIndex(InventoryUnitAssambler.self.CurrentIndex).ToogleVisibleEquipableSlots(false);

        itemsCategory = category;

        InventoryItemAssambler.self.ShowCategory(itemsCategory);
        InventoryItemAssambler.self.scrollView.SetScrollPosition(0);

        InventoryItemUI.FindByIndex(0).AutoSelect();
    }
    
    #region INVENTORY_BUTTON

    public void ButtonClick(InventoryButton.Action action)
    {
        // Pressing the category that is already shown does nothing.
        if (itemsCategory == action)
        {
            return;
        }

        switch (action)
        {
            case InventoryButton.Action.LeaveScene:
                break;

            // category buttons
            case InventoryButton.Action.SellItem:
                InventorySellPopUp.self.ShowItem(self.itemInfoBox.GetCurrentItem());
                break;
            // Categories 1, 2 and 4 bring back the squad, background and item info panels if the
            // collection view was open.
            case InventoryButton.Action.ShowItemsCategory1:
                switch_category(action);
                if(item_collection.gameObject.activeSelf)
                {
                    squad.SetActive(true);
                    squad_bg.SetActive(true);
                    item_info.SetActive(true);
                    item_collection.Hide();
                }
                break;
            case InventoryButton.Action.ShowItemsCategory2:
                switch_category(action);
                if(item_collection.gameObject.activeSelf)
                {
                    squad.SetActive(true);
                    squad_bg.SetActive(true);
                    item_info.SetActive(true);
                    item_collection.Hide();
                }
                break;
            // Category 3 hides the squad, background and item info panels.
            case InventoryButton.Action.ShowItemsCategory3:
                switch_category(action);
                squad.SetActive(false);
                squad_bg.SetActive(false);
                item_info.SetActive(false);
                break;
            case InventoryButton.Action.ShowItemsCategory4:
                switch_category(action);
                if(item_collection.gameObject.activeSelf)
                {
                    squad.SetActive(true);
                    squad_bg.SetActive(true);
                    item_info.SetActive(true);
                    item_collection.Hide();
                }
                break;

            // arrow buttons
            case InventoryButton.Action.UnitNext:
                // ShowUnit(false) moves to the next unit and ShowUnit(true) to the previous one.
                InventoryUnitAssambler.self.ShowUnit(false);
                break;
            case InventoryButton.Action.UnitPrevious:
                InventoryUnitAssambler.self.ShowUnit(true);
                break;
            case InventoryButton.Action.BreakItem:
                // The break popup gets the current item and the first entry in its items.
                InventoryBreakPopUp.self.ShowItem(self.itemInfoBox.GetCurrentItem(), self.itemInfoBox.GetCurrentItem().items[0]);
                break;
            case InventoryButton.Action.UseItem:
                InventoryUsePopUp.self.ShowItem(self.itemInfoBox.GetCurrentItem());
                break;
            case InventoryButton.Action.ShowUnitInfo:
                // Both unit info buttons clear the glows and both selections, then show the stats,
                // either with or without the description.
                InventoryUnitUI.FindByIndex(InventoryUnitAssambler.self.CurrentIndex).ToogleVisibleEquipableSlots(false);
				InventoryItemUI.SelectedIndex = -1;
				InventoryUnitSlot.SelectedIndex = -1;
                ShowCurrentUnitInfo();
                break;
            case InventoryButton.Action.ShowUnitInfoDesc:
                InventoryUnitUI.FindByIndex(InventoryUnitAssambler.self.CurrentIndex).ToogleVisibleEquipableSlots(false);
                InventoryItemUI.SelectedIndex = -1;
                InventoryUnitSlot.SelectedIndex = -1;
                ShowCurrentUnitInfo(true);
                break;
        }
    }

    #endregion

    public void ShowCurrentUnitInfo(bool showDesc = false)
    {
        // There is nothing to show before the party data has loaded.
        if (InventoryUnitAssambler.self.party == null) return;

        // Finds the stats slot whose entity UnitID matches the unit currently shown, then hides
        // the item info box.
        unitInfoBox.ShowInfo(
            battleStatCalc.Slots.Find((obj) => {
                return obj.Entity.UnitID.Equals(InventoryUnitAssambler.self.CurrentUnit.UnitID); 
            }), showDesc);

		self.itemInfoBox.Hide();
    }

    /// <summary>
    /// Records a sale locally and updates the UI. The server hears of it only when SellItems runs
    /// on leaving.
    /// </summary>
    public void SellSelectedItem(int itemsCount)
    {
        InventoryItemInfo sellItem = self.itemInfoBox.GetCurrentItem();
        // IDs are compared as strings, so repeated sales of the same item add to one entry.
        InventoryItemSellInfo sellInfo = soldItems.Find((obj) => { return obj.itemId.ToString().Equals(sellItem.Id.ToString()); });

        if (sellInfo == null)
        {
            soldItems.Add(new InventoryItemSellInfo(sellItem.Id, itemsCount, false));
            // The event is logged only for the first sale of an item, with the gem value of that
            // first count.
            GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "given", sellItem.itemID, itemsCount * sellItem.costGems);
        }
        else
            sellInfo.count += itemsCount;

        // Coins are credited when the item has a coin cost, and gems otherwise. For example,
        // selling 3 items at 50 coins adds 150 to the gold shown.
        if (sellItem.costCoins != 0)
            AETopMenuGold.self.UpdateGold(AETopMenuGold.self.Gold + (itemsCount * sellItem.costCoins), true);
        else
            AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems + (itemsCount * sellItem.costGems), true);

        InventoryItemInfo inventoryItem = InventoryItemAssambler.self.FindItemByID(sellItem.Id);
        // Lowers the stock count directly on the assembler's item.
        inventoryItem.itemCount -= itemsCount;

        self.itemInfoBox.UnequipSellOrBreakItem();

        // If a unit wears the sold item, its slot is emptied. Otherwise FindByItemID returns null
        // and UnequipItem returns at once.
        UnequipItem(InventoryUnitSlot.FindByItemID(sellItem.Id));
        InventoryItemAssambler.self.Refresh();

        // The selection and the info box are cleared after a short delay.
        TweenEngine.Instance.InvokeDelayed(() =>
        {
            InventoryItemUI.SelectedIndex = -1;
            self.itemInfoBox.Clear();
            return false;
        }, 0.1f);
    }

    public void EquipItem(InventoryItemUI itemUI, InventoryUnitSlot unitSlot)
    {
        if (itemUI == null || unitSlot == null) return;

        // An item is equipped only in a slot of its own type. On a mismatch, the steps after this
        // block still run.
        if (itemUI.EquipType == unitSlot.EquipType)
        {
            // An occupied slot first hands its old item back to the assembler, then takes the new
            // one.
            if (unitSlot.HasItem)
            {
                var id = unitSlot.EquipmentInfo.ItemID.Value;

                unitSlot.UnEquipItem();
                InventoryItemAssambler.self.UnequipItem(id);

                unitSlot.EquipItem(itemUI.Item);
                InventoryItemAssambler.self.EquipItem(itemUI.Item.Id);

                GoogleAnaliticsComponent.Instance.LogEvent("equipment_dress", itemUI.Item.itemID, unitSlot.UnitItem.UnitInfo.CharacterID);

                InventoryUnitSlot.SelectedIndex = -1;
                InventoryItemAssambler.self.Refresh();
                InventoryItemUI.SelectedIndex = -1;

            }
            else
            {
                GoogleAnaliticsComponent.Instance.LogEvent("equipment_dress", itemUI.Item.itemID, unitSlot.UnitItem.UnitInfo.CharacterID);
                unitSlot.EquipItem(itemUI.Item);
                TutorialBehaviour.self.OnEquipItem(unitSlot.transform);

                InventoryUnitSlot.SelectedIndex = -1;
                InventoryItemUI.SelectedIndex = -1;
                InventoryItemAssambler.self.EquipItem(itemUI.Item.Id);


                InventoryItemAssambler.self.Refresh();

            }
        }

        // With visible set to false, the type is ignored and every glow goes off.
        InventoryUnitUI.FindByIndex(InventoryUnitAssambler.self.CurrentIndex).ToogleVisibleEquipableSlots(false, itemUI.EquipType);
        // Stats are recalculated after any equip attempt so the unit info shown next is current.
        InventoryUnitAssambler.self.RecalcStats();
        ShowCurrentUnitInfo();
        AESoundManager.Instance.PlaySFX("inv_equip", false, 0.1f);
    }

    public void UnequipItem(InventoryUnitSlot unitSlot)
    {
        if (unitSlot == null) return;

        // The ID is read before UnEquipItem clears it, so the assembler can be told which item
        // came off.
        var id = unitSlot.EquipmentInfo.ItemID.Value;
        InventoryItemUI.SelectedIndex = -1;

        unitSlot.UnEquipItem();
        InventoryItemAssambler.self.UnequipItem(id);
        InventoryItemAssambler.self.Refresh();

        InventoryUnitAssambler.self.RecalcStats();
        ShowCurrentUnitInfo();
        AESoundManager.Instance.PlaySFX("inv_unequip", false, 0.1f);
    }

    #endregion
}
