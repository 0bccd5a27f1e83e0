/*
 * Drag-and-drop for the inventory scene that moves items between the inventory list and a unit's
 * equipment slots. In Awake each instance joins one of two static registries by isInventoryItem
 * and becomes a mutual drop target with every member of the other registry, so drops link only an
 * inventory item with an equipment slot. Starting a drag hides the icon and shows the item's
 * sprite on the drag object. Ending a drag makes the source equip or unequip through
 * SceneInventory, and ending or cancelling shows the icon again.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryItemDragnDrop : AEDragnDropItem {

    private static InventoryItemDragnDrop source;
    public bool isInventoryItem = false;

    private InventoryUnitSlot itemEquipSlot;
    private InventoryItemUI itemInventory;

    private SpriteRenderer dragSprite;

    /// <summary>
    /// eqDnd holds equipment slots and invDnd inventory items; because they are static, whichever
    /// instance awakes later links itself to all earlier ones of the other kind.
    /// </summary>
    static List<AEDragnDropItem> eqDnd = new List<AEDragnDropItem>();
    static List<AEDragnDropItem> invDnd = new List<AEDragnDropItem>();

    protected override void Awake() {
        base.Awake();
        dragSprite = dragItem.GetComponent<SpriteRenderer>();

        if (isInventoryItem) {
            invDnd.Add(this);
            itemInventory = gameObject.GetComponent<InventoryItemUI>();
            foreach (AEDragnDropItem item in eqDnd) {
                if (!targets.Contains(item)) {
                    targets.Add(item);
                }
                if (!item.targets.Contains(this)) {
                    item.targets.Add(this);
                }
            }
        } else {
            eqDnd.Add(this);
            itemEquipSlot = gameObject.GetComponent<InventoryUnitSlot>();
            foreach (AEDragnDropItem item in invDnd) {
                if (!targets.Contains(item)) {
                    targets.Add(item);
                }
                if (!item.targets.Contains(this)) {
                    item.targets.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// Destroying any one instance empties both registries and clears source for every instance,
    /// but target lists already built keep their links.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if (eqDnd.Count != 0) {
            eqDnd.Clear();
        }
        if (invDnd.Count != 0) {
            invDnd.Clear();
        }
        if (source != null) {
            source = null;
        }
    }

    protected override void DragStart() {
        base.DragStart();
        if (isInventoryItem) {
            // An empty item cancels before source is set, so nothing is dragged.
            if (!itemInventory.HasItem) {
                CancelDrag();
                return;
            }
            source = this;
            itemInventory.AutoSelect();
            itemInventory.icon.gameObject.SetActive(false);
            // Shows the current unit's slots that accept this item's equip type.
            InventoryUnitUI.FindByIndex(InventoryUnitAssambler.self.CurrentIndex).ToogleVisibleEquipableSlots(true, itemInventory.EquipType);
            ALTEVEL.Utils.SetSplitSprite(dragSprite, ALTEVEL.Utils.GetSpriteIconByItemType(itemInventory.Item));
        } else {
            if (!itemEquipSlot.HasItem) {
                CancelDrag();
                return;
            }
            source = this;
            itemEquipSlot.icon.gameObject.SetActive(false);

            // Dragging out of a slot switches the scene to ShowItemsCategory1 unless it is already
            // showing.
            if (SceneInventory.self.itemsCategory != InventoryButton.Action.ShowItemsCategory1) {
                SceneInventory.self.ButtonClick(InventoryButton.Action.ShowItemsCategory1);
            }

            ALTEVEL.Utils.SetSplitSprite(dragSprite, ALTEVEL.Utils.GetSpriteIconByItemType(itemEquipSlot.item));
        }
    }

    protected override void DragRange(bool inOrOut) {
        base.DragRange(inOrOut);
        if (isInventoryItem) {
            if (source.itemEquipSlot.EquipType == itemInventory.EquipType) {
            } else {
            }
        } else {

        }
    }

    protected override void DragEnd(bool isSource) {
        base.DragEnd(isSource);
        if (isInventoryItem) {
            itemInventory.icon.gameObject.SetActive(true);
        } else {
            itemEquipSlot.icon.gameObject.SetActive(true);
        }
        // Only the source applies the change; an inventory item equips into the target's slot,
        // while a slot unequips without using the target.
        if (isSource) {
            InventoryItemDragnDrop target = TargetItem as InventoryItemDragnDrop;
            if (isInventoryItem) {
                SceneInventory.self.EquipItem(itemInventory, target.itemEquipSlot);
            } else {
                SceneInventory.self.UnequipItem(itemEquipSlot);
            }
        }
    }

    /// <summary>
    /// Brings back the icon hidden in DragStart and leaves equipment unchanged.
    /// </summary>
    protected override void DragCancel() {
        base.DragCancel();
        if (isInventoryItem) {
            itemInventory.icon.gameObject.SetActive(true);
        } else {
            itemEquipSlot.icon.gameObject.SetActive(true);
        }
    }
}
