/*
 * Fills and shows the craft confirmation popup for one schematic: icon, localized title, rarity
 * badge, each required material's icon and needed count laid out centered, and the gem craft
 * price.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class BlacksmithPopupCraft : MonoBehaviour
{
    public TextMeshPro lb_title;
    public TextMeshPro[] lb_comp_count;
    public TextMeshPro lb_price;
    public tk2dBaseSprite rarity;
    public SpriteRenderer item_icon;
    public SpriteRenderer[] comp_icon;

    public static BlacksmithPopupCraft self;
    public AEPopup pop { get; private set; }

    /// <summary>
    /// Holds the item from the latest ShowItem so other code can read which schematic the popup
    /// shows.
    /// </summary>
    public InventoryItemInfo CraftItem { get; private set; }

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
        CraftItem = item;

        ALTEVEL.Utils.SetSplitSprite(item_icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));

        lb_title.text = LocalLang.findTextWithStringId(item.name);

        if (item.rarity == Saga.Common.Rarity.Rarity1)
            rarity.gameObject.SetActive(false);
        else
        {
            rarity.gameObject.SetActive(true);
            rarity.SetSprite(R.RarityString[item.rarity]);
        }
        int count = ((List<InventoryItemInfo>)item.items).Count;
        // Centers the visible material slots around x = 0 with 3.25 units between them; with 3
        // materials, ox is 3.25, so the slots sit at -3.25, 0 and 3.25.
        float step = 3.25f;
        float ox = (count * 0.5f - 0.5f) * step;
        // The loop expects five entries in comp_icon and lb_comp_count. Slots at or past count are
        // hidden, and materials beyond the fifth are not shown.
        for (int i = 0; i < 5; i++)
        {
            if (i < count)
            {
                comp_icon[i].transform.parent.gameObject.SetActive(true);
                ALTEVEL.Utils.SetSplitSprite(comp_icon[i], ALTEVEL.Utils.GetSpriteIconByItemType(((List<InventoryItemInfo>)item.items)[i].icon, ((List<InventoryItemInfo>)item.items)[i].itemType));
                lb_comp_count[i].text = ((List<InventoryItemInfo>)item.items)[i].ccount.ToString();
                Vector3 p = comp_icon[i].transform.parent.localPosition;
                p.x = i * step - ox;
                comp_icon[i].transform.parent.localPosition = p;
            }
            else
                comp_icon[i].transform.parent.gameObject.SetActive(false);
        }
        lb_price.text = item.costCraft.ToString();
        pop.Show();
    }
}
