/*
 * Shows one scrolling page per squad unit. Awake gives the scroll view its count and row
 * callbacks. SetUnitsInfo swaps in a squad, reloads the view and scrolls to a page.
 * CalibratePosition moves the panel to the current chamber.
 */
using UnityEngine;

// The squad's unit info pages (one AEUnitInfoListUnitUI per unit), shown over the current chamber.
public class AEUnitInfo : MonoBehaviour
{
    public static AEUnitInfo self;

    public AEScrollViewHandler scrollView;

    BattleSlots units;

    void Awake()
    {
        self = this;
        scrollView.del_ItemsCount = ItemsCount;
        scrollView.del_SetItemAtRow = SetItemAtRow;
    }

    void OnDestroy()
    {
        self = null;
    }

    int ItemsCount()
    {
        // Zero before SetUnitsInfo has run, so the view sees an empty list rather than reading a
        // null squad.
        return units != null ? units.Count : 0;
    }

    void SetItemAtRow(GameObject obj, int row)
    {
        // Single wins when there is one unit; otherwise row 0 is First and the last row is Last,
        // so three units give First, Intermediary, Last.
        AEUnitInfoListUnitUI.ItemIndex ii = units.Count == 1 ? AEUnitInfoListUnitUI.ItemIndex.Single :
            row == 0 ? AEUnitInfoListUnitUI.ItemIndex.First :
            row == units.Count - 1 ? AEUnitInfoListUnitUI.ItemIndex.Last : AEUnitInfoListUnitUI.ItemIndex.Intermediary;
        obj.GetComponent<AEUnitInfoListUnitUI>().SetUnit(units[row].Entity, ii, row);
    }

    public void CalibratePosition()
    {
        Chamber ch = Chamber.FindByType(Chamber.CurrentChamber);
        // The panel sits five units along negative z from the chamber; if no chamber of the
        // current type is found, it stays where it is.
        if (ch != null) transform.position = ch.transform.position - Vector3.forward * 5;
    }

    // the pages show the items each unit has equipped (AEUnitInfoListUnitUI); the bag is not needed
    public void SetEquipItems(InventoryItemInfoList items)
    {
    }

    public void SetUnitsInfo(BattleSlots units, int index = 0)
    {
        this.units = units;
        scrollView.ReloadData();
        ShowUnitAtIndex(index);
    }

    public void ShowUnitAtIndex(int index)
    {
        scrollView.SetScrollToItem(index);
    }
}
