/*
 * Shows one unit in a list: its icon, previous/next buttons and six equipment slots. Each instance
 * adds itself to a static registry on Awake and leaves it on OnDestroy, so FindByIndex can find a
 * row by its list position. SetUnit sets the buttons from the row's position, then fills the icon
 * and slots from the unit. Refresh runs SetUnit again with the stored values.
 */
using System;
using System.Collections.Generic;
using Saga.Common;

using UnityEngine;

public class AEUnitInfoListUnitUI : MonoBehaviour
{
    public SpriteRenderer icon;
    public GameObject bt_prev;
    public GameObject bt_next;

    public AEUnitInfoListSlotUI slotLeft0;
    public AEUnitInfoListSlotUI slotLeft1;
    public AEUnitInfoListSlotUI slotLeft2;
    public AEUnitInfoListSlotUI slotRight0;
    public AEUnitInfoListSlotUI slotRight1;
    public AEUnitInfoListSlotUI slotRight2;

    UnitInfo unitInfo;
    int index;
    ItemIndex itemIndex;


    public enum ItemIndex
    {
        First, Intermediary, Last, Single
    };


    /// <summary>
    /// Holds every live instance so rows can be looked up by index.
    /// </summary>
    static List<AEUnitInfoListUnitUI> list = new List<AEUnitInfoListUnitUI>();
    /// <summary>
    /// Linear search that returns the first registered row with this list index, or null if none
    /// has it.
    /// </summary>
    public static AEUnitInfoListUnitUI FindByIndex(int index)
    {
        foreach (AEUnitInfoListUnitUI i in list)
        {
            if (i.index == index)
            {
                return (i);
            }
        } 
        return (null);
    }


    void Awake()
    {
        // Clears the icon so no sprite shows until SetUnit supplies a unit.
        icon.sprite = null;
        list.Add(this);
    }


    void OnDestroy()
    {
        list.Remove(this);

    }


    /// <summary>
    /// Reads through unitInfo, so SetUnit must have been given a non-null unit first.
    /// </summary>
    public Saga.Common.Slots Slots
    {
        get
        {
            return (unitInfo.Slot);
        }
    }


    public UnitInfo UnitInfo
    {
        get
        {
            return (unitInfo);
        }
    }



    /// <summary>
    /// The buttons update even for a null unit, but then the stored unit, icon and slots keep their
    /// earlier values.
    /// </summary>
    public void SetUnit(UnitInfo uI, ItemIndex index, int listIndex)
    {
        this.index = listIndex;
        this.itemIndex = index;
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

        if (uI == null)
        {
            return;
        }

        this.unitInfo = uI;

		icon.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(this.unitInfo.Skin);


        AEUnitInfoListSlotUI[] slots = { slotLeft0, slotLeft1, slotLeft2, slotRight0, slotRight1, slotRight2 };
        // Each slot is cleared before equipped items fill it, so a slot with no item stays empty.
        // Global slot numbers are listIndex * 6 plus the array position; for example, row 2 uses
        // 12 to 17.
        for (int i = 0; i < slots.Length; i++) slots[i].SetItem(null, listIndex * 6 + i);
        foreach (EquippmentInfo ii in this.unitInfo.EquippedItems)
            switch (ii.Slot)
            {
                case EquippmentSlot.LeftTopWeapon:
                    this.slotLeft0.SetItem(ii, listIndex * 6);
                    break;
                case EquippmentSlot.RightTopWeapon:
                    this.slotLeft1.SetItem(ii, listIndex * 6+1);
                    break;
                case EquippmentSlot.LeftMidTopWeapon:
                    this.slotLeft2.SetItem(ii, listIndex * 6+2);
                    break;
                case EquippmentSlot.LeftBotWeapon:
                    this.slotRight0.SetItem(ii, listIndex * 6+3);
                    break;
                case EquippmentSlot.RightMidTopWeapon:
                    this.slotRight1.SetItem(ii, listIndex * 6+4);
                    break;
                case EquippmentSlot.RightBotWeapon:
                    this.slotRight2.SetItem(ii, listIndex * 6+5);
                    break;
            }
    }

    public void Refresh()
    {
        // If no unit was ever set, this only updates the buttons.
        SetUnit(this.unitInfo, this.itemIndex, this.index);
    }

}
