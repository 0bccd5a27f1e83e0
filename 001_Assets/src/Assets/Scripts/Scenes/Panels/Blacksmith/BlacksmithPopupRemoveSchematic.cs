/*
 * Fills and shows the remove-schematic popup with the item's localized title, icon and rarity
 * badge, showing no badge for Rarity1. The static self is set in Awake and cleared in OnDestroy,
 * so callers reach the popup only while it exists.
 */
using UnityEngine;
using TMPro;

public class BlacksmithPopupRemoveSchematic : MonoBehaviour
{
    public TextMeshPro lb_title;
    public SpriteRenderer icon;
    public tk2dBaseSprite rarity;

    public static BlacksmithPopupRemoveSchematic self;
    AEPopup pop;

    void Awake()
    {
        self = this;
        pop = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }

    public void ShowItem(InventoryItemInfo item)
    {
        lb_title.text = LocalLang.findTextWithStringId(item.name);

        ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));

        if (item.rarity == Saga.Common.Rarity.Rarity1)
            rarity.gameObject.SetActive(false);
        else
        {
            rarity.gameObject.SetActive(true);
            rarity.SetSprite(R.RarityString[item.rarity]);
        }

        pop.Show();
    }
}
