/*
 * Shows one party unit's portrait and its six equipment slots, and keeps a static list of live
 * panels so other code can find a panel by its list index. SetUnit sets the previous and next
 * arrows from the panel's position in the unit list, loads the skin sprite, and hands each
 * equipped item to the matching slot together with a global slot index. Refresh repeats SetUnit
 * with the stored arguments. CountSlotsOfEquipType and ToogleVisibleEquipableSlots both reach the
 * slots by walking the unit's equipped items, so they skip any slot that has no equipped entry.
 */
using UnityEngine;
using System.Collections.Generic;

using Saga.Common;

public class InventoryUnitUI : MonoBehaviour
{
    // == UI refs
    public SpriteRenderer icon;
    public GameObject bt_prev;
    public GameObject bt_next;

    public InventoryUnitSlot slotLeft0, slotLeft1, slotLeft2;
    public InventoryUnitSlot slotRight0, slotRight1, slotRight2;
    // == END references

    public enum ItemIndex
    {
        First,
        Intermediary,
        Last,
        Single
    }
    UnitInfo unitInfo;
    /// <summary>
    /// List index used by FindByIndex and as the base of the slot indices.
    /// </summary>
    int index;
    ItemIndex itemIndex;

    #region STATIC_STUFF

    static List<InventoryUnitUI> list = new List<InventoryUnitUI>();

    public static InventoryUnitUI FindByIndex(int index)
    {
        foreach (var item in list)
            if (item.index == index)
                return item;
        return null;
    }

    #endregion

    void Awake()
    { 
        // Clears the portrait so nothing shows before SetUnit loads a skin.
        icon.sprite = null;
        list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    public Slots Slots { get { return unitInfo.Slot; } }
    public UnitInfo UnitInfo { get { return unitInfo; } }

    public void SetUnit(UnitInfo uI, ItemIndex index, int listIndex)
    {
        this.index = listIndex;
        itemIndex = index;

        // First hides only the previous arrow and Last hides only the next arrow. Single hides
        // both arrows and Intermediary shows both.
        switch (index)
        {
            case ItemIndex.First:
                bt_prev.SetActive(false);
                bt_next.SetActive(true);
                break;
            case ItemIndex.Intermediary:
                bt_prev.SetActive(true);
                bt_next.SetActive(true);
                break;
            case ItemIndex.Last:
                bt_prev.SetActive(true);
                bt_next.SetActive(false);
                break;
            case ItemIndex.Single:
                bt_prev.SetActive(false);
                bt_next.SetActive(false);
                break;
        }

        // set unit and item sprites
        if (uI == null) return;

        // This line is reached only with a non-null unit. A null unit returns right after the
        // arrows are updated, so the previous unit, portrait and slots stay as they were.
        unitInfo = uI;

        icon.sprite = SpriteManager
            .findManagerByNameOrAdd("characters")
            .findSpriteByName(unitInfo.Skin);
       
        // get all unit items and start setting slots
        foreach (var equipItem in unitInfo.EquippedItems)
            switch (equipItem.Slot)
            {
                // The left column holds First, Third and Fifth, numbered base+0 to base+2. The
                // right column holds Second, Fourth and Sixth, numbered base+3 to base+5. For list
                // index 2, the Fourth slot gets 2 * 6 + 4 = 16. A slot that gets no entry keeps
                // whatever it showed before.
                case EquippmentSlot.First:
                    slotLeft0.SetItem(equipItem, listIndex * 6);
                    break;
                case EquippmentSlot.Third:
                    slotLeft1.SetItem(equipItem, listIndex * 6 + 1);
                    break;
                case EquippmentSlot.Fifth:
                    slotLeft2.SetItem(equipItem, listIndex * 6 + 2);
                    break;

                case EquippmentSlot.Second:
                    slotRight0.SetItem(equipItem, listIndex * 6 + 3);
                    break;
                case EquippmentSlot.Fourth:
                    slotRight1.SetItem(equipItem, listIndex * 6 + 4);
                    break;
                case EquippmentSlot.Sixth:
                    slotRight2.SetItem(equipItem, listIndex * 6 + 5);
                    break;
            }

        // Every panel starts with no slot glowing.
        ToogleVisibleEquipableSlots(false);
    }

    public void Refresh()
    {
        // Redraws the panel from the stored unit, position and list index, which picks up edits
        // made through the slots.
        SetUnit(unitInfo, itemIndex, index);
    }

    /// <summary>
    /// Returns how many equipped entries have the given type. The slot output gets the panel slot
    /// of the last match in enumeration order, or stays null when the count is zero. With matches
    /// in First and Sixth, it returns 2 and slotRight2.
    /// </summary>
    public int CountSlotsOfEquipType(EquippmentType type, out InventoryUnitSlot slot)
    {
        var counter = 0;
        slot = null;

        foreach (var equipItem in unitInfo.EquippedItems)
            if (equipItem.equippmentType == type)
            {
                counter++;
                switch (equipItem.Slot)
                {
                    case EquippmentSlot.First:
                        slot = slotLeft0;
                        break;
                    case EquippmentSlot.Third:
                        slot = slot = slotLeft1;
                        break;
                    case EquippmentSlot.Fifth:
                        slot = slotLeft2;
                        break;
                    case EquippmentSlot.Second:
                        slot = slotRight0;
                        break;
                    case EquippmentSlot.Fourth:
                        slot = slotRight1;
                        break;
                    case EquippmentSlot.Sixth:
                        slot = slotRight2;
                        break;
                }
            }

        return counter;
    }

    /// <summary>
    /// Each slot tied to an equipped entry glows only when visible is true and eType equals the
    /// slot's type. In every other case the glow is turned off, so passing false clears all glows
    /// whatever eType is. With the default eType None, a call with true lights the slots whose type
    /// is None.
    /// </summary>
    public void ToogleVisibleEquipableSlots(bool visible, EquippmentType eType = EquippmentType.None)
    {
        foreach (var equipItem in unitInfo.EquippedItems)
            switch (equipItem.Slot)
            {
                case EquippmentSlot.First:
                    if (visible)
                        if (eType == slotLeft0.EquipType)
                            slotLeft0.Glow(true);
                        else
                            slotLeft0.Glow(false);
                    else
                        slotLeft0.Glow(false);
                    break;

                case EquippmentSlot.Third:
                    if (visible)
                        if (eType == slotLeft1.EquipType)
                            slotLeft1.Glow(true);
                        else
                            slotLeft1.Glow(false);
                    else
                        slotLeft1.Glow(false);
                    break;

                case EquippmentSlot.Fifth:
                    if (visible)
                        if (eType == slotLeft2.EquipType)
                            slotLeft2.Glow(true);
                        else
                            slotLeft2.Glow(false);
                    else
                        slotLeft2.Glow(false);
                    break;

                case EquippmentSlot.Second:
                    if (visible)
                        if (eType == slotRight0.EquipType)
                            slotRight0.Glow(true);
                        else
                            slotRight0.Glow(false);
                    else
                        slotRight0.Glow(false);
                    break;

                case EquippmentSlot.Fourth:
                    if (visible)
                        if (eType == slotRight1.EquipType)
                            slotRight1.Glow(true);
                        else
                            slotRight1.Glow(false);
                    else
                        slotRight1.Glow(false);
                    break;

                case EquippmentSlot.Sixth:
                    if (visible)
                        if (eType == slotRight2.EquipType)
                            slotRight2.Glow(true);
                        else
                            slotRight2.Glow(false);
                    else
                        slotRight2.Glow(false);
                    break;
            }
    }
}
