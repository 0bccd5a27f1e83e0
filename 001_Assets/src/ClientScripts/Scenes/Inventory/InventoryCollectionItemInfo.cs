/*
 * Panel showing a collection item's title, description, icon and rarity above a scroll list of its
 * sub-items. Start binds the scroll callbacks and then hides the panel, which stays hidden until
 * ShowItem. Rows are drawn by InventoryCollectionSubitemUI from cols, which holds the shown item's
 * items list.
 */
using ALTEVEL;
using UnityEngine;
using TMPro;

public class InventoryCollectionItemInfo : MonoBehaviour
{
    public AEScrollViewHandler scrollCollectionItems;
    public GameObject top_desc;
    public TextMeshPro lb_title;
    public TextMeshPro lb_desc;
    public SpriteRenderer icon;
    public tk2dSprite rarity;

    public static InventoryCollectionItemInfo self;

    InventoryItemInfoList cols;

    void Awake()
    {
        self = this;
    }

    void Start()
    {
        scrollCollectionItems.del_ItemsCount = ItemsCount;
        scrollCollectionItems.del_SetItemAtRow = SetItemAtRow;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        self = null;
    }

    int ItemsCount()
    {
        // Gives an empty list before any item is shown and after a null item.
        return cols == null ? 0 : cols.Count;
    }

    void SetItemAtRow(GameObject obj, int index)
    {
        obj.GetComponent<InventoryCollectionSubitemUI>().SetItem(cols[index]);
    }

    public void ShowItem(InventoryItemInfo item)
    {
        gameObject.SetActive(true);
        // A null item hides the header, empties the list and reloads the scroll view so old rows
        // disappear.
        if (item == null)
        {
            top_desc.SetActive(false);
            cols = null;
            scrollCollectionItems.ReloadData();
        }
        else
        {
            top_desc.SetActive(true);
            cols = item.items;
            lb_title.text = LocalLang.findTextWithStringId(item.name);
            lb_desc.text = LocalLang.findTextWithStringId(item.description);

            Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item.icon, item.itemType));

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

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
