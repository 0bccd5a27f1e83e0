/*
 * Fills an item detail panel for the selected inventory item: name, level, icon, rarity and
 * description lines, and decides which action buttons appear. Two ShowItemInfo overloads record
 * whether the item came from a unit slot, and UnequipSellOrBreakItem uses that slot to unequip.
 * When the current chamber id is "Inventory" the panel also hides the unit info box, shows itself
 * and enables the sell and break buttons.
 */
using UnityEngine;
using TMPro;
using Saga.Security;
using Saga.Common;
using Saga.Database.Entities;

public class InventoryItemInfoBox : MonoBehaviour {

    public TextMeshPro lb_name;
    public TextMeshPro lb_lvl;
    public TextMeshPro[] lb_desc;
    public tk2dSprite rarity;
    public SpriteRenderer icon;
    public GameObject foreground;
    public GameObject bt_sell;
    public GameObject bt_break;
    public GameObject lb_no_item_selected;
    [HideInInspector]
    public bool IsInventoryScene = true;

    public Color c_attributes_normal;
    public Color c_attributes_increased;
    public Color c_attributes_decreased;

    /// <summary>
    /// True only after the overload that takes a unit slot.
    /// </summary>
    private bool isEquipedItem = false;
    private InventoryUnitSlot unitSlot = null;
    public InventoryUnitSlot UnitSlot {
        get { return unitSlot; }
    }
    private InventoryItemInfo item = null;

    /// <summary>
    /// Starts with the detail area hidden and the no-selection label shown.
    /// </summary>
    void Awake() {
        foreground.SetActive(false);
        if (lb_no_item_selected != null) {
            lb_no_item_selected.SetActive(true);
        }
    }
    /// <summary>
    /// Reads item throughout, so a ShowItemInfo overload must set it first.
    /// </summary>
    private void set_data_on_item_selected() {
        if (Chamber.CurrentChamberID.Equals("Inventory")) {
            // uvek sakrivac oprema panel 
            SceneInventory.self.unitInfoBox.Hide();
            gameObject.SetActive(true);
        }
        foreground.SetActive(true);
        if (bt_break != null) {
            bt_break.SetActive(false);
        }
        if (bt_sell != null) {
            bt_sell.SetActive(Chamber.CurrentChamberID.Equals("Inventory"));
        }
        // All description lines are hidden first so lines from the previous item do not remain.
        for (int i = 0; i < lb_desc.Length; i++) {
            if (lb_desc[i].gameObject.activeSelf) {
                lb_desc[i].gameObject.SetActive(false);
            }
        }
        if (bt_break != null && Chamber.CurrentChamberID.Equals("Inventory")) {
            bt_break.SetActive(item.itemType == Saga.Common.RewardItemType.Equippment);
        }
        lb_name.text = ALTEVEL.Utils.GetItemTitle(item.name);
        lb_lvl.text = string.Empty;
        ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
        if (lb_no_item_selected != null) {
            lb_no_item_selected.SetActive(false);
        }
        ALTEVEL.Utils.SetRarity(rarity, item.itemType, item.rarity);
        // equip
        if (item.itemType == Saga.Common.RewardItemType.Equippment) {
            lb_lvl.text = LocalLang.findTextWithStringId("squad_lvl") + " " + item.Level.ToString();
            string[] desc = ALTEVEL.Utils.GetEquipmentDesc(item);
            // Fills as many lines as both arrays allow; ForceMeshUpdate makes the bounds match the
            // new text, and each line sits below the previous one by its height plus 0.25, so a
            // 0.5-high line puts the next 0.75 lower.
            for (int i = 0; i < Mathf.Min(desc.Length, lb_desc.Length); i++) {
                lb_desc[i].gameObject.SetActive(true);
                lb_desc[i].text = desc[i];

                lb_desc[i].ForceMeshUpdate();
                if (i > 0) {
                    float hh = ALTEVEL.Utils.GetGameObjectBounds(lb_desc[i - 1].transform).extents.y * 2;
                    lb_desc[i].transform.localPosition = lb_desc[i - 1].transform.localPosition - new Vector3(0, hh + 0.25f, 0);
                }
            }
            if (bt_break != null && Chamber.CurrentChamberID.Equals("Inventory")) {
                bt_break.SetActive(true);
            }
            // The shared action button carrying UseItem is switched to BreakItem with the break
            // label; the potion branch below finds it under either action and switches it back.
            InventoryButton actionBt = InventoryButton.GetButtonByAction(InventoryButton.Action.UseItem);
            if (actionBt != null) {
                actionBt.action = InventoryButton.Action.BreakItem;
                actionBt.transform.GetChild(0).GetComponent<AELocalizedTextView>().Text = LocalLang.findTextWithStringId("inv_bt_break");
            }
        } else if (item.itemType == Saga.Common.RewardItemType.Item) {
            lb_desc[0].gameObject.SetActive(true);
            lb_desc[0].text = LocalLang.findTextWithStringId(item.description);
            InventoryButton useBt = InventoryButton.GetButtonByAction(InventoryButton.Action.BreakItem) ?? InventoryButton.GetButtonByAction(InventoryButton.Action.UseItem);
            if (useBt != null && bt_break != null && Chamber.CurrentChamberID.Equals("Inventory")) {
                bt_break.SetActive(true);
                useBt.action = InventoryButton.Action.UseItem;
                useBt.transform.GetChild(0).GetComponent<AELocalizedTextView>().Text = LocalLang.findTextWithStringId("inv_bt_use");
            }
        } else if (item.itemType == Saga.Common.RewardItemType.Gold || item.itemType == Saga.Common.RewardItemType.EXP || !IsInventoryScene) {
            if (bt_break != null && Chamber.CurrentChamberID.Equals("Inventory")) {
                bt_break.SetActive(false);
            }
            lb_desc[0].gameObject.SetActive(true);
            lb_desc[0].text = item.itemType == Saga.Common.RewardItemType.Currency ? (item.currency.count + "") : LocalLang.findTextWithStringId(item.description);
        }
    }

    public void ShowItemInfo(InventoryItemInfo item) {
        this.item = item;
        unitSlot = null;
        isEquipedItem = false;
        set_data_on_item_selected();
    }

    public void ShowItemInfo(InventoryItemInfo item, InventoryUnitSlot unitSlot) {
        this.item = item;
        this.unitSlot = unitSlot;
        isEquipedItem = true;
        set_data_on_item_selected();
    }
    /// <summary>
    /// Redraws through the overload without a slot, so any unit slot link is dropped.
    /// </summary>
    public void RefreshInventorySelectedItem() {
        if (item != null) {
            ShowItemInfo(item);
        }
    }

    /// <summary>
    /// Resets only the item and the panel; unitSlot and isEquipedItem keep their values.
    /// </summary>
    public void Clear() {
        item = null;
        foreground.SetActive(false);
        if (lb_no_item_selected != null) {
            lb_no_item_selected.SetActive(true);
        }
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
    public InventoryItemInfo GetCurrentItem() {
        return item;
    }

    /// <summary>
    /// Acts only when the item was shown from a unit slot, by unequipping that slot.
    /// </summary>
    public void UnequipSellOrBreakItem() {
        if (isEquipedItem) {
            SceneInventory.self.UnequipItem(unitSlot);
        }
    }


    public enum SceneActive { Inventory, Vault, Squad }

    /// <summary>
    /// Holds one slot's four attribute values for comparison.
    /// </summary>
    private struct AttrSet {
        public EquippmentSlot slot;
        public float str, dex, vit, intl;

        public AttrSet(EquippmentSlot slot, float str, float dex, float vit, float intl) {
            this.slot = slot;
            this.str = str;
            this.dex = dex;
            this.vit = vit;
            this.intl = intl;
        }

        public float CheckChangesAgainst(AttrSet set) {
            float change = 0;

            // Sums each attribute's relative change against the base, with a zero base treated as
            // 1, times 100; str 10 against 12 with the rest equal gives 20, and str 0 against 5
            // gives 500.
            change = (-(str - set.str) / (str == 0 ? 1 : str) + -(dex - set.dex) / (dex == 0 ? 1 : dex) + -(vit - set.vit) / (vit == 0 ? 1 : vit) + -(intl - set.intl) / (intl == 0 ? 1 : intl)) * 100;

            return change;
        }
    }
}
