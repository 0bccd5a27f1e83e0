/*
 * Shows the details of one chosen schematic in a panel: icon, rarity, localized title and
 * description, material icons, learn cost, and either a learn or a delete button. The single live
 * instance is published through self in Awake and cleared in OnDestroy, so other scripts can call
 * SetItem and read CurrentItem. SetItem(null) hides the panel contents and shows the "no item
 * selected" label. A real item fills every field and reads the price from
 * SceneBlacksmith.self.data, so that scene must already have loaded its data.
 */
using UnityEngine;

/// <summary>
///  here is the code for info panel about selected schematics on pop up
/// </summary>
public class BlacksmithSchematicsInfo : MonoBehaviour {
    public static BlacksmithSchematicsInfo self;
    

    public InventoryItemInfo CurrentItem { get; private set; }



	public TMPro.TextMeshPro lb_title;
	public TMPro.TextMeshPro lb_desc;
	public TMPro.TextMeshPro lb_price_gold;
    public SpriteRenderer icon;
	public tk2dBaseSprite rarity;
	public SpriteRenderer[] icons_mats;
    public BlacksmithButton bt_delete;
    public BlacksmithButton bt_learn;
    public GameObject foreground;
    public GameObject lb_no_item_selected;
    public GameObject gold_price;

    void Awake() {
        self = this;
        lb_no_item_selected.SetActive(true);
    }

    void Start() {
        foreground.SetActive(false);
    }

    void OnDestroy () {
        self = null;
    }

    /// <summary>
    /// learned decides which button is enabled. A learned schematic gets delete and no price; an
    /// unlearned one gets learn and the price.
    /// </summary>
    public void SetItem(InventoryItemInfo item, bool learned = false) {
        // CurrentItem is stored before the null check, so clearing the panel also sets it to null.
        CurrentItem = item;

        if (item == null) {
            foreground.SetActive(false);
            lb_no_item_selected.SetActive(true);
            return;
        }

        // Only the first icons_mats.Length materials get an icon; any extra entries in item.items
        // are not shown.
        int mats_count = item.items.Count;
        ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
        if (item.rarity == Saga.Common.Rarity.UNKNOWN)
            rarity.gameObject.SetActive(false);
        else {
            rarity.gameObject.SetActive(true);
            rarity.SetSprite(R.RarityString[item.rarity]);
        }

        lb_title.text = LocalLang.findTextWithStringId(item.name);
        lb_desc.text = LocalLang.findTextWithStringId(item.description);

        for (int i = 0; i < icons_mats.Length; i++) {
            if (mats_count > i) {
				// Centers the visible material slots around x = 0, 1.8 units apart, at y = -1.
				// With 3 materials, i = 0, 1, 2 gives x = -1.8, 0, 1.8.
				icons_mats [i].transform.parent.localPosition = new Vector3 (i * 1.8f - (mats_count - 1) * 0.5f * 1.8f, -1, 0);
                icons_mats[i].transform.parent.gameObject.SetActive(true);
                ALTEVEL.Utils.SetSplitSprite(icons_mats[i], ALTEVEL.Utils.GetSpriteIconByItemType(item.items[i].icon, item.items[i].itemType));
            }
            else {
                icons_mats[i].transform.parent.gameObject.SetActive(false);
            }
        }

        // The shown price is the scene's learn cost in gems, not a value from the item itself.
        lb_price_gold.text = SceneBlacksmith.self.data.costLearnSchematicGems.ToString();
        foreground.SetActive(true);
        lb_no_item_selected.SetActive(false);
        gold_price.SetActive(!learned);
        bt_delete.Active = learned;
        bt_learn.Active = !learned;
    }
}
