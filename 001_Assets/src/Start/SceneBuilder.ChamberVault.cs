using UnityEngine;
using TMPro;

// The Vault chamber: the vault's grid and the player's inventory grid beside it, the item's title and
// description, the category, move, sell, break and add-slots buttons. The Camera is ItemsDropViewer's.
public static partial class SceneBuilder
{
	static partial void BuildChamber_Vault(GameObject chamber)
	{
		chamber.AddComponent<Camera>().orthographicSize = 10;
		SceneVault vault = chamber.GetComponent<SceneVault>();
		vault.lb_item_title = Child<TextMeshPro>(chamber, "lb_item_title");
		vault.lb_item_desc = Child<TextMeshPro>(chamber, "lb_item_desc");

		VaultItemsAssambler inVault = Child<VaultItemsAssambler>(chamber, "vault_items");
		inVault.scrollView = VaultGrid(inVault.gameObject, "vault_item_", true);
		inVault.lb_slots = Child<TextMeshPro>(inVault.gameObject, "lb_slots");

		VaultPlayerItemsAssambler inInventory = Child<VaultPlayerItemsAssambler>(chamber, "inventory_items");
		inInventory.scrollView = VaultGrid(inInventory.gameObject, "inv_item_", false);
		inInventory.lb_no_items = Child<TextMeshPro>(inInventory.gameObject, "lb_no_items").gameObject;
		inInventory.lb_no_items.GetComponent<TextMeshPro>().text = "txt_vault_no_items";

		string[] names = { "bt_category1", "bt_category2", "bt_category3", "bt_category4", "bt_move", "bt_sell", "bt_break", "bt_add_slots" };
		for (int i = 0; i < names.Length; i++)
			ChBt<VaultButton>(chamber, names[i]).action = (VaultButton.Action)i;
	}

	// A scroll view of rows of five cells (rows made from its row sample).
	static AEScrollViewHandler VaultGrid(GameObject parent, string cellName, bool inVault)
	{
		AEScrollViewHandler scroll = Scroll(parent, "scroll", null, 4, 1);
		scroll.rowSample = Child(scroll.gameObject, "row");
		for (int i = 0; i < 5; i++)
		{
			VaultItemUI cell = ChBt<VaultItemUI>(scroll.rowSample, cellName + i);
			cell.transform.localPosition = new Vector3(i * 1.1f, 0, 0);
			cell.inVault = inVault;
			cell.icon = IconRenderer(cell.gameObject, "icon");
			cell.rarity = Child<tk2dSprite>(cell.gameObject, "rarity");
			cell.quantity = Child<TextMeshPro>(cell.gameObject, "quantity");
			cell.icon_selected = Child(cell.gameObject, "icon_selected");
		}
		return scroll;
	}
}
