/*
 * Confirmation popup for breaking an item in the Inventory or Vault chamber. ShowItem keeps the
 * item, fills the labels from the reward and shows both icons. Ok records the break in the current
 * scene's breakItems, shows the first entry of item.items in the receive-item popup, and hooks
 * item_info_did_hide to that popup's hide. The handler removes the item from the scene's list and
 * unhooks itself, so each confirmed break is applied once, after the received popup closes.
 */
using System;
using ALTEVEL;
using UnityEngine;
using TMPro;


public class InventoryBreakPopUp : MonoBehaviour 
{
    public SpriteRenderer item_icon;
    public tk2dSprite item_rarity;
    public SpriteRenderer reward_icon;
    public tk2dSprite reward_rarity;
    public TextMeshPro lb_title;
    public TextMeshPro lb_desc;

    public static InventoryBreakPopUp self;

    public enum Action
    {
        Cancel,
        Ok
    }

    private AEPopup pop;
    private InventoryItemInfo item;

    void Awake()
    {
        self = this;
        pop = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }


    /// <summary>
    /// In Inventory, the info box is updated before the assembler breaks the item and refreshes,
    /// and the selection is then reset to -1. In Vault, a selected vault index means the item came
    /// from the vault side, so one copy is removed from that list; otherwise it is removed from the
    /// player's list.
    /// </summary>
    void item_info_did_hide()
    {
      
        if (Chamber.CurrentChamberID.Equals("Inventory"))
        {
            SceneInventory.self.itemInfoBox.UnequipSellOrBreakItem();
            InventoryItemAssambler.self.BreakItem(item.Id);
            InventoryItemAssambler.self.Refresh();
            InventoryItemUI.SelectedIndex = -1;
        }
        else if (Chamber.CurrentChamberID.Equals("Vault"))
        {
            if (VaultItemUI.SelectedVaultIndex != -1)
            {
                VaultItemsAssambler.self.RemoveItem(item, 1);
            }
            else
            {
                VaultPlayerItemsAssambler.self.RemoveItem(item, 1);
            }
        }

        // Unhooking stops later receive-item popups from repeating this removal.
        AEPopup.GetPopUpByID("receive_item").OnDidHide -= item_info_did_hide;
    }


    public void ShowItem(InventoryItemInfo item, InventoryItemInfo reward)
    {
        this.item = item;

        lb_title.text = Utils.GetItemTitle(reward.name);
        lb_desc.text = LocalLang.findTextWithStringId(reward.description);

        Utils.SetSplitSprite(item_icon, Utils.GetSpriteIconByItemType(item));
        // The rarity frame is shown when rarity is nonzero or the type is not a plain Item. A
        // plain Item with rarity 0 shows no frame.
        if (item.rarity != (Saga.Common.Rarity)0 || item.itemType != Saga.Common.RewardItemType.Item)
        {
            item_rarity.GetComponent<Renderer>().enabled = true;
            item_rarity.SetSprite(R.RarityString[item.rarity]);
        }
        else
        {
            item_rarity.GetComponent<Renderer>().enabled = false;
        }

        Utils.SetSplitSprite(reward_icon, Utils.GetSpriteIconByItemType(reward));
        if (reward.rarity != (Saga.Common.Rarity)0 || reward.itemType != Saga.Common.RewardItemType.Item)
        {
            reward_rarity.GetComponent<Renderer>().enabled = true;
            reward_rarity.SetSprite(R.RarityString[reward.rarity]);
        }
        else
        {
            reward_rarity.GetComponent<Renderer>().enabled = false;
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

                if (Chamber.CurrentChamberID.Equals("Inventory"))
                {
                    // One entry with count 1 is recorded per confirmation. In the Vault, the third
                    // argument records whether the item came from the vault side.
                    SceneInventory.self.breakItems.Add(new ItemIDCount(item.Id, 1, false));
                }
                else if (Chamber.CurrentChamberID.Equals("Vault"))
                {
                    SceneVault.self.breakItems.Add(new ItemIDCount(item.Id, 1, VaultItemUI.SelectedVaultIndex != -1));
                }

                // item.items must hold at least one entry.
                AEItemReceivedPopup.ShowItem(item.items[0]);
                AEPopup.GetPopUpByID("receive_item").OnDidHide += item_info_did_hide; 
                break;
        }
    }
}
