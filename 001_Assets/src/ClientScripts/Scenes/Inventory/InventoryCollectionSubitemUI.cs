/*
 * Fills one sub-item row of a collection with its localized title and description, icon and rarity
 * frame.
 */
using ALTEVEL;
using UnityEngine;
using TMPro;
using System.Text;

public class InventoryCollectionSubitemUI : MonoBehaviour
{
    public TextMeshPro lb_title;
    public TextMeshPro lb_desc;
    public SpriteRenderer icon;
    public tk2dSprite rarity;

    public void SetItem(InventoryItemInfo item)
    {
        StringBuilder builder = new StringBuilder(LocalLang.findTextWithStringId(item.name));
        lb_desc.text = LocalLang.findTextWithStringId(item.description);

        Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item.icon, item.itemType));

        // The title gets a coloured count suffix only when the inventory holds more than one copy.
        // Three copies give the name, five spaces and "x3", while one copy or none shows the plain
        // name.
        InventoryItemInfo itemFromInv = InventoryItemAssambler.self.FindItemByID(item.Id);
        if (itemFromInv == null)
        {
            Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item.icon, item.itemType));
        }
        else
        {
            Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item.icon, item.itemType));

            if (itemFromInv.itemCount > 1)
            {
                builder.Append("     <#FFC000>x" + itemFromInv.itemCount + "</color>");
            }
          
        }
        lb_title.text = builder.ToString();
        // Rarity 0 hides the frame; any other value selects the sprite through R.RarityString.
        if (item.rarity != (Saga.Common.Rarity)0)
        {
            rarity.GetComponent<Renderer>().enabled = true;
            rarity.SetSprite(R.RarityString[item.rarity]);
        }
        else
        {
            rarity.GetComponent<Renderer>().enabled = false;
        }
    }
}
