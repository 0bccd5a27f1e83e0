/*
 * One cell in the schematic grids, acting as a button. Every live cell joins a static list, so the
 * static SelectedIndex setter can find the previous and the new cell by index and update their
 * highlights. Setting the index to 0 clears the info panel. SetItem gives each cell its index:
 * positive for learned slots, negative for unlearned ones. Clicking a locked cell opens the
 * add-slots popup. Clicking a filled cell selects it and shows it in the info panel, and clicking
 * it again while selected fires remove or learn.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlacksmithSchematicsUIItem : ALTEVEL.Button 
{
	#region inspector properties

    public bool learnedSchematic = false;

	public GameObject bg_dark;
	public GameObject locked;
	public GameObject selected;

	public tk2dBaseSprite rarity;
	public SpriteRenderer icon;
	public TMPro.TextMeshPro lb_count;
    public tk2dBaseSprite glow;


	#endregion

	#region private properties

    /// <summary>
    /// All live cells, added in Awake and removed in OnDestroy.
    /// </summary>
    static List<BlacksmithSchematicsUIItem> items = new List<BlacksmithSchematicsUIItem>();
    static int selectedIndex = 0;

    InventoryItemInfo item;
    int index;
    /// <summary>
    /// For example, with SlotsCount 10, the cell with index 11 is locked.
    /// </summary>
    bool Locked {
        get {
            return index > SceneBlacksmith.self.SlotsCount;
        }
    }

    /// <summary>
    /// Returns the first registered cell with that index, or null if there is none.
    /// </summary>
    public static BlacksmithSchematicsUIItem FindByIndex(int index)
    {
        foreach (BlacksmithSchematicsUIItem item in BlacksmithSchematicsUIItem.items)
            if (item.index == index)
                return item;
        return null;
    }

    public static int SelectedIndex
    {
        get {
            return selectedIndex;
        }
        set
        {
            // The previous cell is looked up before selectedIndex changes. Both cells are then
            // refreshed against the new value, so the old one loses its highlight and the new one
            // gains it.
            var prevItem = BlacksmithSchematicsUIItem.FindByIndex(BlacksmithSchematicsUIItem.selectedIndex);
            var newItem = BlacksmithSchematicsUIItem.FindByIndex(value);

            BlacksmithSchematicsUIItem.selectedIndex = value;

            if (BlacksmithSchematicsUIItem.selectedIndex == 0)
                BlacksmithSchematicsInfo.self.SetItem(null, false);

            if (prevItem != null)
                prevItem.ToogleSelected();
            if (newItem != null)
                newItem.ToogleSelected();
        }
    }
    #endregion

    #region monobehaviour

    protected override void Awake()
    {
        base.Awake();

        BlacksmithSchematicsUIItem.items.Add(this);

        if (glow != null)
            glow.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        BlacksmithSchematicsUIItem.items.Remove(this);
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    protected override void OnClick()
    {
        base.OnClick();

        if (Locked)
            AEPopup.GetPopUpByID("add_schematic_slots").Show();
        else if (item != null)
        {
            // A second click on the cell that is already selected fires remove for learned
            // schematics and learn for unlearned ones.
            if (BlacksmithSchematicsUIItem.SelectedIndex == index)
            {
                if (learnedSchematic)
                    BlacksmithButton.FindByAction(BlacksmithButton.Action.RemoveSchematic).PerformClick();
                else
                    BlacksmithButton.FindByAction(BlacksmithButton.Action.LearnSchematic).PerformClick();
            }
            else
            {
                BlacksmithSchematicsUIItem.SelectedIndex = index;
                BlacksmithSchematicsInfo.self.SetItem(item, learnedSchematic);
            }
        }
    }

    #endregion

    #region private functions

    /// <summary>
    /// Sets the highlight by comparing the index with SelectedIndex, so it can be called repeatedly
    /// without flipping the state.
    /// </summary>
    void ToogleSelected()
    {
        if (BlacksmithSchematicsUIItem.SelectedIndex == index)
            selected.SetActive(true);
        else
            selected.SetActive(false);
    }
    #endregion

    #region public functions

    public void SetItem(InventoryItemInfo item, int index)
    {
        this.item = item;
        this.index = index;

        // The lock state is computed from the index just assigned.
        this.locked.SetActive(Locked);

        if (item == null)
        {
            bg_dark.SetActive(false);
            selected.SetActive(false);
            rarity.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);

            if (lb_count != null)
                lb_count.gameObject.SetActive(false);
        }
        else
        {
            bg_dark.SetActive(true);
            // Briefly set on; the ToogleSelected call at the end keeps it only for the selected
            // cell.
            selected.SetActive(true);

            if (item.rarity == Saga.Common.Rarity.UNKNOWN)
                rarity.gameObject.SetActive(false);
            else
            {
                rarity.gameObject.SetActive(true);
                rarity.SetSprite(R.RarityString[item.rarity]);
            }

            icon.gameObject.SetActive(true);
            ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));

            if (lb_count != null)
            {
                lb_count.gameObject.SetActive(true);
                // The count is shown only when above 1.
                lb_count.text = item.itemCount > 1 ? item.itemCount.ToString() : string.Empty;
            }
        }

        ToogleSelected();
    }


    #endregion
}
