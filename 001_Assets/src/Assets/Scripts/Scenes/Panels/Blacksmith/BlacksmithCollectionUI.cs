/*
 * Displays one blacksmith schematic slot: a placeholder when no item is set, otherwise the item's
 * icon, rarity badge, title, up to five required materials as owned/needed counts and the gem
 * craft price. SetItem fills the slot and asks SceneBlacksmith whether every shown material is
 * available. The slot's button then calls Craft, which opens the craft popup, the
 * missing-materials popup or the no-gems prompt. Live instances are kept in a static list so a
 * slot can be found by its index.
 */
using System.Collections.Generic;
using UnityEngine;
using Saga.Common;
using TMPro;

public class BlacksmithCollectionUI : MonoBehaviour
{
    public SpriteRenderer icon;
    public tk2dBaseSprite rarity;
    public tk2dBaseSprite glow;
    public TextMeshPro lb_title;

    public SpriteRenderer i1_icon;
    public SpriteRenderer i2_icon;
    public SpriteRenderer i3_icon;
    public SpriteRenderer i4_icon;
    public SpriteRenderer i5_icon;

    public TextMeshPro i1_count;
    public TextMeshPro i2_count;
    public TextMeshPro i3_count;
    public TextMeshPro i4_count;
    public TextMeshPro i5_count;

    public TextMeshPro lb_price;

    /// <summary>
    /// Each count label uses the good color when the owned amount reaches the required ccount, and
    /// the bad color otherwise.
    /// </summary>
    public Color c_essence_good;
    public Color c_essence_bad;

    public BlacksmithCollectionUIButton bt_craft;

    public GameObject addSchematicsUI;
    public GameObject normalUI;

    /// <summary>
    /// item is null for an empty slot, index is the key FindByIndex matches, and canCraft is
    /// recomputed by each SetItem that has an item.
    /// </summary>
    InventoryItemInfo item;
    int index;
    bool canCraft;
    /// <summary>
    /// The list is shared by all instances: Awake adds to it and OnDestroy removes from it, so it
    /// holds only live slots.
    /// </summary>
    static List<BlacksmithCollectionUI> items = new List<BlacksmithCollectionUI>();

    /// <summary>
    /// True when the schematic's costCraft is no more than the gems the top menu shows; for
    /// example, a cost of 50 with 50 gems is enough.
    /// </summary>
    bool hasGems
    {
        get
        {
            return item.costCraft <= AETopMenuGems.self.Gems;
        }
    }

    /// <summary>
    /// Returns the first live slot with a matching index, or null if there is none; with duplicate
    /// indices, the slot that registered first wins.
    /// </summary>
    public static BlacksmithCollectionUI FindByIndex(int index)
    {
        return items.Find(obj => obj.index == index);
    }

    void Awake()
    {
        items.Add(this);
        glow.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        items.Remove(this);
    }

    public void SetItem(InventoryItemInfo item, int index)
    {
        this.item = item;
        this.index = index;
        // A null item switches to the placeholder view and returns early, leaving canCraft and the
        // material rows from any previous item unchanged.
        if (item == null)
        {
            addSchematicsUI.SetActive(true);
            normalUI.SetActive(false);
            return;
        }

        ALTEVEL.Utils.print("item : " + item);

        addSchematicsUI.SetActive(false);
        normalUI.SetActive(true);

        ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
        if (item.rarity == Rarity.Rarity1)
            rarity.gameObject.SetActive(false);
        else
        {
            rarity.gameObject.SetActive(true);
            rarity.SetSprite(R.RarityString[item.rarity]);
        }
        lb_title.text = ALTEVEL.Utils.GetItemTitle(item.name);

        // item.items is cast to List<InventoryItemInfo>; each entry supplies a material icon, an
        // itemType and the needed amount ccount.
        int count = ( item.items as List<InventoryItemInfo>).Count;
        // canCraft starts true and is ANDed with each shown material's HasMaterialForCraft, so one
        // short material blocks crafting; with zero materials it stays true.
        canCraft = true;
        // Row n shows only when there are at least n materials; for example, three materials show
        // rows 1 to 3. Entries past the fifth are neither shown nor checked.
        i1_icon.transform.parent.gameObject.SetActive(count > 0);
        i2_icon.transform.parent.gameObject.SetActive(count > 1);
        i3_icon.transform.parent.gameObject.SetActive(count > 2);
        i4_icon.transform.parent.gameObject.SetActive(count > 3);
        i5_icon.transform.parent.gameObject.SetActive(count > 4);
        if (count > 0)
        {
            // v is the owned amount reported by SceneBlacksmith, and the label reads owned/needed:
            // 3/5 appears in the bad color, 5/5 in the good one.
            int v = SceneBlacksmith.self.MaterialCount(((List<InventoryItemInfo>)item.items)[0]);
            ALTEVEL.Utils.SetSplitSprite(i1_icon, ALTEVEL.Utils.GetSpriteIconByItemType( ((List<InventoryItemInfo>)item.items)[0].icon, ((List<InventoryItemInfo>)item.items)[0].itemType ));
            i1_count.text = v + "/" + ((List<InventoryItemInfo>)item.items)[0].ccount;
            i1_count.color = v >= ((List<InventoryItemInfo>)item.items)[0].ccount ? c_essence_good : c_essence_bad;
            canCraft = canCraft && SceneBlacksmith.self.HasMaterialForCraft( ((List<InventoryItemInfo>)item.items)[0]);
        }
        if (count > 1)
        {
            int v = SceneBlacksmith.self.MaterialCount(((List<InventoryItemInfo>)item.items)[1]);
            ALTEVEL.Utils.SetSplitSprite(i2_icon, ALTEVEL.Utils.GetSpriteIconByItemType(((List<InventoryItemInfo>)item.items)[1].icon, ((List<InventoryItemInfo>)item.items)[1].itemType));
            i2_count.text = v + "/" + ( (List<InventoryItemInfo>)item.items )[1].ccount;
            i2_count.color = v >= ((List<InventoryItemInfo>)item.items)[1].ccount? c_essence_good : c_essence_bad;
            canCraft = canCraft && SceneBlacksmith.self.HasMaterialForCraft( ((List<InventoryItemInfo>)item.items)[1]);
        }
        if (count > 2)
        {
            int v = SceneBlacksmith.self.MaterialCount(((List<InventoryItemInfo>)item.items)[2]);
            ALTEVEL.Utils.SetSplitSprite(i3_icon, ALTEVEL.Utils.GetSpriteIconByItemType(((List<InventoryItemInfo>)item.items)[2].icon, ((List<InventoryItemInfo>)item.items)[2].itemType));
            ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
            i3_count.text = v + "/" + ( (List<InventoryItemInfo>)item.items )[2].ccount;
            i3_count.color = v >= ((List<InventoryItemInfo>)item.items)[2].ccount ? c_essence_good : c_essence_bad;
            canCraft = canCraft && SceneBlacksmith.self.HasMaterialForCraft( ((List<InventoryItemInfo>)item.items)[2]);
        }
        if (count > 3)
        {
            int v = SceneBlacksmith.self.MaterialCount(((List<InventoryItemInfo>)item.items)[3]);
            ALTEVEL.Utils.SetSplitSprite(i4_icon, ALTEVEL.Utils.GetSpriteIconByItemType(((List<InventoryItemInfo>)item.items)[3].icon, ((List<InventoryItemInfo>)item.items)[3].itemType));
            i4_count.text = v + "/" + ( (List<InventoryItemInfo>)item.items )[3].ccount;
            i4_count.color = v >= ((List<InventoryItemInfo>)item.items)[3].ccount ? c_essence_good : c_essence_bad;
            canCraft = canCraft && SceneBlacksmith.self.HasMaterialForCraft( ((List<InventoryItemInfo>)item.items)[3]);
        }
        if (count > 4)
        {
            int v = SceneBlacksmith.self.MaterialCount(((List<InventoryItemInfo>)item.items)[4]);
            ALTEVEL.Utils.SetSplitSprite(i5_icon, ALTEVEL.Utils.GetSpriteIconByItemType(((List<InventoryItemInfo>)item.items)[4].icon, ((List<InventoryItemInfo>)item.items)[4].itemType));
            i5_count.text = v + "/" + ( (List<InventoryItemInfo>)item.items )[4].ccount;
            i5_count.color = v >= ((List<InventoryItemInfo>)item.items)[4].ccount ? c_essence_good : c_essence_bad;
            canCraft = canCraft && SceneBlacksmith.self.HasMaterialForCraft(((List<InventoryItemInfo>)item.items)[4]);
        }
        lb_price.text = item.costCraft.ToString();
    }

    /// <summary>
    /// The checks run in order: if both conditions hold, the craft popup opens; missing materials
    /// come before missing gems, so the gem prompt appears only when the materials suffice.
    /// </summary>
    public void Craft()
    {
        if (hasGems && canCraft)
        {
            BlacksmithPopupCraft.self.ShowItem(item);
        }
        else if (!canCraft)
        {
            BlacksmithPopupNoEssences.self.ShowItem(item);
        }
        else if (!hasGems)
        {
            AENoFunds.self.Show(AENoFunds.Mode.Gems);
        }
    }
}
