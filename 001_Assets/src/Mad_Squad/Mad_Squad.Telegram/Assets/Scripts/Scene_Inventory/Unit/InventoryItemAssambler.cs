/*
 * Keeps the player's full item list and builds from it, per chosen category, the list that a
 * row-based scroll view pages through, five items per row. SetItems stores the server result and
 * polls every 0.1 s until the unit panel reports equipped item ids, takes one copy off each
 * matching entry, then ShowCategory rebuilds the visible list. ShowCategory also sets the category
 * buttons, hands off to the first non-empty category when the chosen one is empty, and updates the
 * count label. The scroll view pulls row count and row contents through two delegates that are
 * wired in Start and cleared in OnDestroy.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

public class InventoryItemAssambler : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other scripts can reach the live instance only
    /// while it exists.
    /// </summary>
    public static InventoryItemAssambler self;
    public float itemRowSpacing = 0.375f;
    public AEScrollViewHandler scrollView;
    public GameObject invItemSample;
    public tk2dSprite fade;
    public TextMeshPro lb_items_count;
    public GameObject lb_no_items;
    /// <summary>
    /// Capacity from the last SetItems; the count label turns the item count red once it exceeds
    /// this.
    /// </summary>
    public int InventorySize { get; private set; }

    /// <summary>
    /// Last category shown; Refresh and wait_unit_info redraw with it, and Clear resets it to the
    /// first category.
    /// </summary>
    InventoryButton.Action category = InventoryButton.Action.ShowItemsCategory1;

    ///skladistenje iteema vezanih za viceItem
    public KeyValueList CollectionSubIds = new KeyValueList();

  
    /// <summary>
    /// listaj svih iteema na inventaru
    /// </summary>
    public InventoryItemInfoList itemsAll = new InventoryItemInfoList();

    /// <summary>
    /// listaj iteema za prikaz odredjene kategorije
    /// </summary>
    private InventoryItemInfoList items = new InventoryItemInfoList(); 
    /// <summary>
    /// Null until wait_unit_info receives the list from the unit panel, and Clear sets it back to
    /// null, so EquipItem, UnequipItem and ItemEquipedTimes expect the polling started by SetItems
    /// to have finished.
    /// </summary>
    private List<string> equipedItems;
    /// <summary>
    /// Becomes 5 in prepare_inventory_item; each row object of the scroll view needs at least that
    /// many children, because InventorySetItemAtRow calls GetChild for every slot.
    /// </summary>
    private int itemsPerRow = 1;
    /// <summary>
    /// Cached by InventoryItemsCount and read by Update to place the fade.
    /// </summary>
    private int rowsCount = 0;
    private float alpha = 0;

    void Awake() {
        self = this;
    }

    void Start() {
        prepare_inventory_item();
    }

    void OnDestroy() {
        self = null;
        scrollView.del_ItemsCount = null;
        scrollView.del_SetItemAtRow = null;
    }

    void Update() {
        // Alpha is 0 at the snap position of row rowsCount-3 and 1 at row rowsCount-4, clamped
        // between them; with 10 rows these are rows 7 and 6. With three or fewer rows the fade is
        // held at 0, and the colour is written only when alpha changes.
        if (rowsCount > 3) {
            float upper = scrollView.GetMagnetizePositionForRow(rowsCount - 3);
            float lower = scrollView.GetMagnetizePositionForRow(rowsCount - 4);
            float current = scrollView.ContentPosition;
            float temp = Mathf.InverseLerp(upper, lower, current);
            if (alpha != temp) {
                alpha = temp;
                Color c = fade.color;
                c.a = alpha;
                fade.color = c;
            }
        } else {
            if (fade.color.a != 0) {
                alpha = 0;
                Color c = fade.color;
                c.a = alpha;
                fade.color = c;
            }
        }
    }

    /// <summary>
    /// Marks one copy as in use: the free count drops by one and the id is recorded. Nothing is
    /// redrawn here.
    /// </summary>
    public void EquipItem(string Id) {
        InventoryItemInfo item = itemsAll.findById(Id);
        item.itemCount--;
        equipedItems.Add(Id);
    }

    /// <summary>
    /// List.Remove takes out only the first matching id, so one copy is released per call.
    /// </summary>
    public void UnequipItem(string Id) {
        InventoryItemInfo item = itemsAll.findById(Id);
        item.itemCount++;
        equipedItems.Remove(Id);
    }

    /// <summary>
    /// Merges by Id: an existing entry gains the incoming count, otherwise the item is appended;
    /// then the current category is redrawn.
    /// </summary>
    public void AddItem(InventoryItemInfo item) {
        ALTEVEL.Utils.print("AddItem : " + item.ToJSON.ToString());
        InventoryItemInfo existed = itemsAll.findById(item.Id);
        if (existed != null) {
            existed.itemCount += item.itemCount;
            ALTEVEL.Utils.print("add count to item");
        } else {

            itemsAll.Add(item);
            ALTEVEL.Utils.print("add new item");
        }
        Refresh();
    }
    /// <summary>
    /// Decrements every entry whose Id text matches and does not redraw.
    /// </summary>
    public void BreakItem(string Id) {
        foreach (InventoryItemInfo item in itemsAll) {
            if (item.Id.ToString().Equals(Id)) {
                item.itemCount--;
            }
        }
    }

    public void Clear() {
        category = InventoryButton.Action.ShowItemsCategory1;
        equipedItems = null;
        CollectionSubIds = new KeyValueList();
        itemsAll = new InventoryItemInfoList();
        items = new InventoryItemInfoList();
    }

    void prepare_inventory_item() {
        itemsPerRow = 5;
        scrollView.del_ItemsCount = InventoryItemsCount;
        scrollView.del_SetItemAtRow = InventorySetItemAtRow;
    }

    int InventoryItemsCount() {
        // Rows are the item count divided by five, rounded up and clamped to 3..20; 12 items give
        // 3 rows, 23 give 5, and at most 100 items can be reached.
        rowsCount = items == null ? 3 : Mathf.Clamp(Mathf.Max(3, Mathf.CeilToInt(items.Count / (float)itemsPerRow)), 3, 20);
        return rowsCount;
    }

    void InventorySetItemAtRow(GameObject item, int row) {
        for (int i = 0; i < itemsPerRow; i++) {
            // Slot index is row * 5 + i, so row 2 slot 4 is item 14; slots past the end of the
            // list get null.
            int index = row * itemsPerRow + i;
            item.transform.GetChild(i).GetComponent<InventoryItemUI>().SetItem((items != null && items.Count > index) ? items[index] : null, index);
        }
    }

    void wait_unit_info() {
        // Called repeatedly until the unit panel returns a list; then polling stops and each
        // equipped id takes one copy off the first matching entry, so equipped copies are not
        // offered as free.
        equipedItems = InventoryUnitAssambler.self.GetEquipedItems();
        if (equipedItems != null) {
            CancelInvoke("wait_unit_info");
            foreach (string itid in equipedItems) {
                foreach (InventoryItemInfo item in itemsAll) {
                    if (item.Id.ToString().Equals(itid)) {
                        item.itemCount--;
                        break;
                    }
                }
            }
            ShowCategory(category);
        }
    }

    public void Refresh() {
        if (itemsAll != null) {
            ShowCategory(category);
        }
    }

    public void SetItems(RequestPlayerInventory.PlayerInventoryResult result) {
        InventorySize = result.InventorySize;
        // The result's list becomes itemsAll directly, and the equipped count is applied to it by
        // wait_unit_info.
        itemsAll = result.items;

        // odbrojavanje opremljenih
        InvokeRepeating("wait_unit_info", 0, 0.1f);
    }

    public void ShowCategory(InventoryButton.Action category) {
        this.category = category;
        items.Clear();
        CollectionSubIds.Clear();
        bool equipButton = false;
        bool useButton = false;
        bool collectionButton = false;
        bool sellButton = false;
        // One pass over items with a positive count both sets the four button flags and collects
        // the chosen category's items.
        foreach (InventoryItemInfo _item in itemsAll) {
            if (_item.itemCount > 0) {
                if (!equipButton && _item.itemType == Saga.Common.RewardItemType.Equippment) {
                    equipButton = true;
                } else if (!useButton && _item.itemType == Saga.Common.RewardItemType.Item) {
                    useButton = true;
                } else if (!collectionButton && _item.itemType == Saga.Common.RewardItemType.CollectItem) {
                    collectionButton = true;
                } else if (!sellButton && _item.itemType != Saga.Common.RewardItemType.Equippment && _item.itemType != Saga.Common.RewardItemType.Item
                        && _item.itemType != Saga.Common.RewardItemType.CollectItem && _item.itemType != RewardItemType.Material) {
                    sellButton = true;
                }
                if (category == InventoryButton.Action.ShowItemsCategory1 && _item.itemType == Saga.Common.RewardItemType.Equippment) { //OPREMA
                    // Equipment is split into one clone per copy so each copy fills its own slot;
                    // a count of 3 gives 3 entries, while potions stay one entry per stack.
                    if (_item.itemCount == 1) {
                        items.Add(_item);
                    } else {
                        for (int i = 0; i < _item.itemCount; i++) {
                            InventoryItemInfo temp = _item.Clone<InventoryItemInfo>();
                            items.Add(temp);
                        }
                    }
                } else if (category == InventoryButton.Action.ShowItemsCategory2 && _item.itemType == Saga.Common.RewardItemType.Item) { //POTIONS
                    items.Add(_item);
                } else if (category == InventoryButton.Action.ShowItemsCategory3 && _item.itemType == Saga.Common.RewardItemType.CollectItem) { // COLLECTIONS
                    // Every collection sub-item is mapped to its parent Id in CollectionSubIds,
                    // even those with count 0, but only owned sub-items are listed.
                    foreach (InventoryItemInfo collSubItem in _item.items) {
                        CollectionSubIds.Add(collSubItem.Id, _item.Id);
                        if (collSubItem.itemCount > 0) {
                            items.Add(collSubItem);
                        }
                    }
                } else if (category == InventoryButton.Action.ShowItemsCategory4 
                        && _item.itemType != Saga.Common.RewardItemType.Equippment
                        && _item.itemType != Saga.Common.RewardItemType.Item
                        && _item.itemType != Saga.Common.RewardItemType.CollectItem
                        && _item.itemType != RewardItemType.Material) { // SELL
                    items.Add(_item);
                }
            }
        }
        // izdvajanje opreme koja se moze na odabrano stvorenje staviti
        if (category == InventoryButton.Action.ShowItemsCategory1) {
            // Equipment the current unit can wear is moved ahead of the rest, keeping the relative
            // order within each group.
            UnitInfo currentUnit = InventoryUnitAssambler.self.CurrentUnit;

            if (currentUnit != null) {
                EquippmentInfoList slotedEquippment = currentUnit.EquippedItems;
                List<EquippmentType> slotedType = new List<EquippmentType>();
                for (int i = 0; i < slotedEquippment.Count; i++) {
                    if (!slotedType.Contains(slotedEquippment[i].equippmentType)) {
                        slotedType.Add(slotedEquippment[i].equippmentType);
                    }
                }
                InventoryItemInfoList _canEquipped = new InventoryItemInfoList();
                InventoryItemInfoList _cantEquipped = new InventoryItemInfoList();
                foreach (InventoryItemInfo item in items) {
                    if (InventoryItemUI.CanEquipOnCurrentUnit(item)) {
                        _canEquipped.Add(item);
                    } else {
                        _cantEquipped.Add(item);
                    }
                }
                items.Clear();
                items.AddRange(_canEquipped);
                items.AddRange(_cantEquipped);
            }
        }

        // An empty category passes control to SceneInventory.ButtonClick with the first category
        // that has items, checked in order 1, 2, 3, 4, and returns before labels and buttons are
        // updated here.
        if (ItemsCountOnActiveCategory == 0) {
            if (equipButton) {
                SceneInventory.self.ButtonClick(InventoryButton.Action.ShowItemsCategory1);
                return;
            } else if (useButton) {
                SceneInventory.self.ButtonClick(InventoryButton.Action.ShowItemsCategory2);
                return;
            } else if (collectionButton) {
                SceneInventory.self.ButtonClick(InventoryButton.Action.ShowItemsCategory3);
                return;
            } else if (sellButton) {
                SceneInventory.self.ButtonClick(InventoryButton.Action.ShowItemsCategory4);
                return;
            }
        }
        // Still empty here means no category holds any item, so the selection is cleared.
        if (ItemsCountOnActiveCategory == 0) {
            InventoryItemUI.SelectedIndex = -1;
        }
        // With a count of 52 and a capacity of 50 the label shows 52 in red, then the slash and
        // 50.
        int count = ALTEVEL.Utils.InventoryItemsCount(itemsAll, InventoryUnitAssambler.self.party.units);
        lb_items_count.text = ((count <= InventorySize) ? (count + "") : "<#FF0000>" + count + "</color>") + "<#FF9300>/</color>" + InventorySize;
        // When no category has items, the scroll view is hidden and the no-items label shown.
        if (!equipButton && !useButton && !collectionButton && !sellButton) {
            SceneInventory.self.ShowCurrentUnitInfo(false);
            lb_no_items.SetActive(true);
            if (scrollView.gameObject.activeSelf) {
                scrollView.gameObject.SetActive(false);
            }
        } else {
            lb_no_items.SetActive(false);
            if (!scrollView.gameObject.activeSelf) {
                scrollView.gameObject.SetActive(true);
            }
            scrollView.ReloadData();
        }
        // Only the buttons of categories 1, 2 and 4 are enabled and highlighted here; the
        // collection button is left unchanged.
        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory1).Active = equipButton;
        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory2).Active = useButton;
        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory4).Active = sellButton;

        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory1).Highlighted = (category == InventoryButton.Action.ShowItemsCategory1);
        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory2).Highlighted = (category == InventoryButton.Action.ShowItemsCategory2);
        InventoryButton.GetButtonByAction(InventoryButton.Action.ShowItemsCategory4).Highlighted = (category == InventoryButton.Action.ShowItemsCategory4);
    }
    public InventoryItemInfo FindItemByID(string Id) {
        // A null or empty id returns null without searching.
        if (Id == null || Id.Length == 0)
            return null;
        foreach (InventoryItemInfo item in itemsAll) {
            if (item.Id.Value.Equals(Id))
                return item;
        }
        return null;
    }
    public InventoryItemInfo FindItemByItemID(string itemID) {
        if (itemID == null)
            return null;
        foreach (InventoryItemInfo item in itemsAll) {
            // Matches on itemID, not Id, and returns the first entry found.
            if (item.itemID.Equals(itemID))
                return item;
        }
        return null;
    }
    public int ItemsCountOnActiveCategory {
        get { return items.Count; }
    }

    /// <summary>
    /// Counts how many times the id appears in equipedItems, since one item can be equipped more
    /// than once.
    /// </summary>
    public int ItemEquipedTimes(string itemEquipID) {
        int count = 0;
        foreach (string id in equipedItems) {
            if (id.Equals(itemEquipID)) {
                count++;
            }
        }
        return count;
    }
}
