/*
 * Shows a confirmation popup for using an inventory item and, on Ok, passes that item to the unit
 * assembler. ShowItem stores the item, draws its icon and rarity frame, and opens the popup.
 * InventoryUsePopUpButton sends Ok and Cancel into ButtonClick through the static self field.
 */
using UnityEngine;

public class InventoryUsePopUp : MonoBehaviour
{
    public enum Action
    {
        Cancel, Ok
    }
    public SpriteRenderer item_icon;
    public tk2dSprite item_rarity, reward_icon;
    public TMPro.TextMeshPro lb_title, lb_desc;


    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The popup's buttons reach it through this field.
    /// </summary>
    public static InventoryUsePopUp self;

    AEPopup pop;
    InventoryItemInfo item;

    void Awake()
    {
        self = this; pop = GetComponent<AEPopup>();
    }

    void OnDestroy() { self = null; }

    public void ShowItem(InventoryItemInfo item)
    {
        this.item = item;

        ALTEVEL.Utils.SetSplitSprite(item_icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));

        if (item.rarity != Saga.Common.Rarity.None)
        {
            item_rarity.GetComponent<Renderer>().enabled = true;
            item_rarity.SetSprite(R.RarityString[item.rarity]);
        }
        else
        {
            item_rarity.GetComponent<Renderer>().enabled = false;
        }

        pop.Show();
    }

    public void ButtonClick(Action action)
    {
        switch (action)
        {
            case Action.Cancel:
                pop.Hide();
                break;

            case Action.Ok:
                pop.Hide();
                InventoryUnitAssambler.self.UnitUseItem(item);
                break;
        }
    }
}
