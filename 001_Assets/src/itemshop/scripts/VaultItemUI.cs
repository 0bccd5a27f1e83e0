/*
 * Each enabled cell registers in a static list. Selection is two static indexes, one per grid, and
 * changing either through Select redraws the highlight of every listed cell. A click on a filled
 * cell marks it, clears the other grid's index and hands the item to SceneVault.self; a double
 * click also moves the item.
 */
using UnityEngine;
using System.Collections.Generic;

// One cell of the vault grid (inVault) or of the player's inventory grid beside it.
public class VaultItemUI : ALTEVEL.Button {

	public SpriteRenderer icon;
	public tk2dBaseSprite rarity;
	public TMPro.TextMeshPro quantity;
	public GameObject icon_selected;
	public bool inVault;

	static List<VaultItemUI> list = new List<VaultItemUI>();
	static int selectedInventoryIndex = -1;
	static int selectedVaultIndex = -1;

	InventoryItemInfo item;
	/// <summary>
	/// Stays -1 until SetItem places the cell, so an unplaced cell never matches a selected index.
	/// </summary>
	int index = -1;

	public static int SelectedInventoryIndex {
		get { return selectedInventoryIndex; }
		set { Select(false, value); }
	}

	public static int SelectedVaultIndex {
		get { return selectedVaultIndex; }
		set { Select(true, value); }
	}

	static void Select(bool vault, int value) {
		if (vault) selectedVaultIndex = value; else selectedInventoryIndex = value;
		foreach (VaultItemUI ui in list) ui.ToogleSelected();
	}

	public static VaultItemUI FindByIndex(int index, bool inVault = false) {
		return list.Find(obj => obj.index == index && obj.inVault == inVault);
	}

	protected override void OnEnable() {
		base.OnEnable();
		list.Add(this);
	}

	protected override void OnDisable() {
		base.OnDisable();
		list.Remove(this);
	}

	public void SetItem(InventoryItemInfo item, int index) {
		this.item = item;
		this.index = index;
		icon.enabled = item != null;
		rarity.gameObject.SetActive(item != null);
		// The count shows only at 2 or more and never for chests; a single item shows no number.
		quantity.text = item == null || item.itemCount < 2 || item.itemType == Saga.Common.RewardItemType.Chest ? string.Empty : item.itemCount.ToString();
		if (item != null) {
			ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
			ALTEVEL.Utils.SetRarity(rarity, item.itemType, item.rarity);
		}
		ToogleSelected();
	}

	public void AutoSelect() {
		OnClick();
	}

	protected override void OnClick() {
		base.OnClick();
		if (item == null) return;
		// Both fields are written first so that the other grid's index drops to -1. Select then
		// sets this grid's index and redraws every cell.
		selectedInventoryIndex = inVault ? -1 : index;
		selectedVaultIndex = inVault ? index : -1;
		Select(inVault, index);
		SceneVault.self.SelectItem(item);
	}

	protected override void OnDoubleClick() {
		OnClick();
		SceneVault.self.ButtonClick(VaultButton.Action.MoveItem);
	}

	void ToogleSelected() {
		// A cell is highlighted only when it holds an item and its index equals its own grid's
		// selected index.
		icon_selected.SetActive(item != null && index == (inVault ? selectedVaultIndex : selectedInventoryIndex));
	}
}
