/*
 * Draws one equipment slot of a unit panel and keeps track of which slot is selected. Every live
 * slot is registered in a static list, so the static SelectedIndex setter and the FindBy lookups
 * can reach a slot by its global index or by its equipped item ID. SetItem fills the slot from an
 * equipment record and redraws its icons, and EquipItem and UnEquipItem edit that record and then
 * call SetItem again. A click selects a filled slot and opens the item info box on SceneInventory,
 * and a double click on a filled slot asks SceneInventory to unequip it.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga.Database.Entities;
using Saga.Common;

//unit equip slot
public class InventoryUnitSlot : ALTEVEL.Button
{
    InventoryUnitUI unitUI;

    public InventoryItemInfo item { get; private set; }
    /// <summary>
    /// Equipment record this slot shows. Only SetItem assigns it, and EquipItem and UnEquipItem
    /// edit it in place.
    /// </summary>
    EquippmentInfo equipInfo;

    public tk2dSprite icon_slot;//equipment atlas slot
    public SpriteRenderer icon;//item icon
    public tk2dSprite icon_rarity;//item rarity
    public GameObject fg_selected;//show when selected in unitbutton
    tk2dBaseSprite bg;
    /// <summary>
    /// Material switchers on this object and on the slot sprite. Glow flips both of them together.
    /// </summary>
    MaterialSwitcher cdh1, cdh2;

    /// <summary>
    /// Global slot index set by InventoryUnitUI.SetUnit as listIndex * 6 plus the slot's position,
    /// so it differs between unit panels.
    /// </summary>
    int index;

    public bool hasItem = false;

    public EquippmentType equipType = EquippmentType.None;

    public int Index
    {
        get { return index; }
    }

    #region STATIC_STUFF

    /// <summary>
    /// Holds every slot from Awake to OnDestroy, and all the static lookups scan it.
    /// </summary>
    static List<InventoryUnitSlot> list = new List<InventoryUnitSlot>();
    /// <summary>
    /// -1 means that no slot is selected.
    /// </summary>
    static int selectedIndex = -1;
    public static int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            // Clears the item list's selection whenever the slot selection changes.
            if (InventoryItemUI.SelectedIndex != -1)
                InventoryItemUI.SelectedIndex = -1;

            // Both slots are looked up before the field changes. Afterwards each one's
            // ToogleSelected compares its index with the new value, so the old slot hides its
            // highlight and the new one shows it. For example, moving from 2 to 5 unhighlights
            // slot 2 and highlights slot 5, which also opens slot 5's item info.
            var prev = FindByIndex(selectedIndex);
            var next = FindByIndex(value);

            selectedIndex = value;

            if (prev)
                prev.ToogleSelected();
            
            if (next)
                next.ToogleSelected();
        }
    }

    public static InventoryUnitSlot FindByIndex(int index)
    {
        foreach (var item in list)
            if (item.index == index)
                return item;
        return null;
    }
    public static InventoryUnitSlot FindByItemID(string id)
    {
        foreach (var item in list)
        {
            var itemId = item.equipInfo.ItemID;
            if (itemId.ToString().Equals(id))
                return item;
        }
        return null;
    }


    #endregion

    #region GETTERS
    public bool HasItem { get { return hasItem; } }
    public EquippmentType EquipType { get { return equipType; } }
    public EquippmentSlot EquipmentSlot { get { return equipInfo.Slot; } }
    public EquippmentInfo EquipmentInfo { get { return equipInfo; } }
    public InventoryUnitUI UnitItem { get { return unitUI; } }
    public bool IsSelected { get { return SelectedIndex == index; } }
    public string IconString { get { return item.icon; } }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // The static selection outlives the scene, so each newly woken slot resets it.
        if (selectedIndex != -1)
            selectedIndex = -1;
        
        list.Add(this);

        // Walks up the parents until it finds the owning InventoryUnitUI or runs out of parents.
        for (Transform go = trans.parent; !unitUI && go != null; go = go.parent)
            unitUI = go.GetComponent<InventoryUnitUI>();

        bg = GetComponent<tk2dSlicedSprite>();

        // The rarity frame and the slot placeholder stay hidden until SetItem decides what to
        // show.
        icon_rarity.GetComponent<Renderer>().enabled = false;
        icon_slot.GetComponent<Renderer>().enabled = false;

        cdh1 = GetComponent<MaterialSwitcher>();
        cdh2 = icon_slot.GetComponent<MaterialSwitcher>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        list.Remove(this);
    }

    protected override void OnClick()
    {
        base.OnClick();

        // Clicks on empty slots are ignored.
        if (HasItem)
        {
            SelectedIndex = index;
            ToogleSelected();

            SceneInventory.self.itemInfoBox.ShowItemInfo(
                InventoryItemAssambler.self.FindItemByID(equipInfo.ItemID.ToString()),
                this);

            unitUI.ToogleVisibleEquipableSlots(false);
        }
    }

    protected override void OnDoubleClick()
    {
        base.OnDoubleClick();
        OnClick();

        // OnClick above has just selected a filled slot, so this check passes for any filled slot
        // and the slot is unequipped. If the unit info box is open, it is redrawn to show the new
        // stats.
        if (HasItem && SelectedIndex == index)//if selected item zero it
        {
            SceneInventory.self.UnequipItem(this);

            if (SceneInventory.self.unitInfoBox.Visible)
                SceneInventory.self.ShowCurrentUnitInfo();
            
        }
    }

    void ToogleSelected()
    {
        Select(index == SelectedIndex);
    }

    public void SetItem(EquippmentInfo equipInfo, int index)
    {
        this.equipInfo = equipInfo;
        this.index = index;

        equipType = equipInfo.equippmentType;

        item = InventoryItemAssambler.self.FindItemByID(equipInfo.ItemID.Value);
        // hasItem depends on whether the inventory lookup finds the ID, not on whether an ID is
        // set.
        hasItem = item != null;

        // The placeholder sprite is named after the lower-cased equipment type. It shows only on
        // an empty slot that has a type.
        icon_slot.SetSprite(equipInfo.equippmentType.ToString().ToLower());
        icon_slot.GetComponent<Renderer>().enabled =
            equipType == EquippmentType.None ? false : !hasItem;

        icon_rarity.GetComponent<Renderer>().enabled = hasItem;

        icon.enabled = hasItem;
        if (hasItem)
        {
            ALTEVEL.Utils.SetSplitSprite(icon,ALTEVEL.Utils.GetSpriteIconByItemType(item));

            // An item with rarity None hides the rarity frame that was enabled just above.
            if (item.rarity != Rarity.None)
            {
                icon_rarity.GetComponent<Renderer>().enabled = true;
                icon_rarity.SetSprite(R.RarityString[item.rarity]);
            }
            else
            {
                icon_rarity.GetComponent<Renderer>().enabled = false;
            }
        }

        // Brings the highlight in line with the global selection. A selected slot also reopens its
        // item info.
        ToogleSelected();
    }
    public void EquipItem(InventoryItemInfo item)
    {
        // Writes the new item's ID and actions into the record, then redraws the slot through
        // SetItem with the same index.
        equipInfo.ItemID = item.Id.ToString();
        equipInfo.Actions = item.equippmentInfo.Actions;

        SetItem(equipInfo, index);
    }
    public void UnEquipItem()
    {
        equipInfo.ItemID = null;
        equipInfo.Actions = new ActionList();
        SetItem(equipInfo, index);
    }

    public void Select(bool select)
    {
        if (select)
        {
            fg_selected.SetActive(true);
            // Selecting a slot also shows its item in the info box.
            ShowItemInfo();
        }
        else
        {
            fg_selected.SetActive(false);
        }
    }
    public void Glow(bool glow)
    {
        cdh1.Switch(glow);
        cdh2.Switch(glow);

        // Doubles the icon shader's _Multiplier while glowing and sets it back to 1 otherwise.
        icon.material.SetFloat("_Multiplier", glow ? 2 : 1);
    }

    void ShowItemInfo()
    {
        SceneInventory.self.itemInfoBox.ShowItemInfo(
            InventoryItemAssambler.self.FindItemByID(equipInfo.ItemID.ToString()),
            this);
    }
}
