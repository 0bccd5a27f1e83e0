/*
 * Displays one inventory cell (icon, rarity, quantity, equip marks) and turns clicks into
 * selection, item info and equipping. Every enabled cell joins a static list, so the static
 * SelectedIndex setter can find the old and new cells by index and refresh their highlights.
 * SetItem fills a cell and sets its drag direction through ShowEquipability, which relies on the
 * drag-and-drop component fetched in Awake. A double-click runs the click path first, then equips
 * directly when the current unit offers exactly one slot of the item's type.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;

public class InventoryItemUI : Button
{
	/* Types
	 * ======================================== */

	public enum Equipability
	{
		Equiped,
		Equipable,
		NonEquipable,
		NotEquipment
	}

	/* Inspector Fields
	 * ======================================== */

	public SpriteRenderer icon;
	public tk2dSlicedSprite bg;
	public TextMeshPro quantity;
	public tk2dBaseSprite rarity;
	public GameObject icon_selected;
	public GameObject icon_new_item;
	public GameObject icon_equiped;
	public GameObject icon_none_equiped;
	public tk2dBaseSprite bg_dark;
	public tk2dBaseSprite glow;




	/* Properties
	 * ======================================== */

	InventoryItemInfo item;
	int index = -1;
	InventoryItemDragnDrop dnd;

	// static index of the item selected
	static int selectedIndex;

	bool hasItem;
	Saga.Common.EquippmentType equipType;
	bool autoclicked;
	/// <summary>
	/// Local z of the new-item badge captured in Awake; SetItem offsets the badge from it per
	/// index.
	/// </summary>
	float newItemBaseZ;

	public Equipability Equipable { get; private set; }


	/* CLASS METHODS
	 * ======================================== */
	static System.Collections.Generic.List<InventoryItemUI> list = new System.Collections.Generic.List<InventoryItemUI>();
	public static int SelectedIndex {
		get {
			return selectedIndex;
		}
		// Both cells are looked up before the value is stored, but ToogleSelected compares against
		// the new value, so the old cell loses its highlight and the new one gains it. Any
		// unit-slot selection is dropped first, since only one selection kind is shown at a time.
		set {
			if( InventoryUnitSlot.SelectedIndex != -1 ) InventoryUnitSlot.SelectedIndex = -1;
			InventoryItemUI last = FindByIndex(selectedIndex);
			InventoryItemUI item = FindByIndex(value);
			selectedIndex = value;

			// The info box is emptied only when nothing at all remains selected.
			if( SelectedIndex == -1 && InventoryUnitSlot.SelectedIndex == -1 )
				SceneInventory.self.itemInfoBox.Clear();

			if(last)
				last.ToogleSelected();
			if(item)
				item.ToogleSelected();
		}
	}

	/// <summary>
	/// Linear scan over enabled cells only; returns the first cell with that index, or null.
	/// </summary>
	public static InventoryItemUI FindByIndex( int index ) {
		foreach (InventoryItemUI item in list) {
			if (item.index == index) return item;
		}
		return null;
	}



	/* PROPERTY GETTERS
	 * ======================================== */
	public InventoryItemInfo Item { get { return item; } }
	public bool HasItem { get { return hasItem; } }
	public Saga.Common.EquippmentType EquipType { get { return equipType; } }

	/* METHODS
	 * ======================================== */
	protected override void Awake() {
		base.Awake();
		dnd = GetComponent<InventoryItemDragnDrop>();
		// Shared by all cells, so each cell waking resets the selection for the whole grid.
		selectedIndex = -1;

		glow.gameObject.SetActive(false);
		newItemBaseZ = icon_new_item.transform.localPosition.z;
		icon_new_item.GetComponent<SelectedItemEffect>().activateOnEnable = true;
	}

	/// <summary>
	/// List membership follows the enabled state, so disabled cells are never found by FindByIndex.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();
		list.Add(this);
	}

	protected override void OnDisable() {
		base.OnDisable();
		list.Remove(this);
	}





	protected override void OnClick() {
		base.OnClick();

		// Empty cells ignore the click apart from clearing autoclicked.
		if( hasItem ) {
			SelectedIndex = index;

			// The first click on a new item removes its new mark; ToogleSelected runs again so the
			// badge hides and the selection highlight can show.
			if(NewEquipmentManager.Instance.ContainsItem(item)) {
				NewEquipmentManager.Instance.RemoveEqupimentIDs( new string[] {item.Id} );
				ToogleSelected();
			}

			// Category 3 shows the collection entry mapped from this item's id through
			// CollectionSubIds; other categories show the item's info, and category 1 also
			// highlights matching slots on the current unit.
			if (SceneInventory.self.itemsCategory == InventoryButton.Action.ShowItemsCategory3)
				InventoryCollectionItemInfo.self.ShowItem(InventoryItemAssambler.self.FindItemByID(InventoryItemAssambler.self.CollectionSubIds[item.Id]));
			else {
				if( SceneInventory.self.itemsCategory == InventoryButton.Action.ShowItemsCategory1 ) {
					InventoryUnitUI unitUI = InventoryUnitUI.FindByIndex(InventoryUnitAssambler.self.CurrentIndex);
					if( unitUI != null && item.equippmentInfo != null ) {
						unitUI.ToogleVisibleEquipableSlots(true, item.equippmentInfo.equippmentType);
					}
				}
				SceneInventory.self.itemInfoBox.ShowItemInfo(item);
			}
		}
		autoclicked = false;
	}

	protected override void OnDoubleClick() {
		base.OnDoubleClick();
		OnClick();

		// Equip item if it is equioable and there is only one free slot of the specific type of equipment
		if(item != null && SceneInventory.self.itemsCategory == InventoryButton.Action.ShowItemsCategory1) {
			InventoryUnitSlot slot = null;
			// CountSlotsOfEquipType returns the count and outputs a slot; equipping happens only
			// when the count is exactly 1.
			if( Equipable == Equipability.Equipable && InventoryUnitUI.FindByIndex( InventoryUnitAssambler.self.CurrentIndex ).CountSlotsOfEquipType( item.equippmentInfo.equippmentType, out slot ) == 1 ) {
				SceneInventory.self.EquipItem( this, slot );
			}
		}
	}

	public void SetItem(InventoryItemInfo item, int index) {
		this.item = item;
		this.index = index;
		// Double-clicks are only honored in category 1, the one where equipping is possible.
		allowDoubleClick = SceneInventory.self.itemsCategory == InventoryButton.Action.ShowItemsCategory1;

		Vector3 pos = icon_new_item.transform.localPosition;
		// Each index lowers the badge's z by 0.015, so neighbouring cells' badges sit at different
		// depths; index 10 gives base minus 0.15.
		pos.z = newItemBaseZ - 0.015f * index;
		icon_new_item.transform.localPosition = pos;

		// Reset so empty or non-UNIT cells carry no equipment type from a previous item.
		equipType = 0;
		hasItem = (item != null);
		if(hasItem) {
			icon.enabled = true;
			bg_dark.GetComponent<Renderer>().enabled = true;

			Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item));
			Utils.SetRarity(rarity, item.itemType, item.rarity);

			// UNIT items and counts below 2 show no number: a count of 1 shows nothing, a count of
			// 5 shows "5".
			quantity.text = (item.itemType == Saga.Common.RewardItemType.UNIT || item.itemCount < 2) ? string.Empty : item.itemCount.ToString();

			// Only UNIT-type items are treated as equipment here, and this path gives them
			// Equipable or NonEquipable, never Equiped.
			if(item.itemType == Saga.Common.RewardItemType.UNIT) {
				equipType = item.equippmentInfo.equippmentType;
				Equipability eq;
				if(InventoryItemUI.CanEquipOnCurrentUnit(item)) {
					eq = Equipability.Equipable;
				} else {
					eq = Equipability.NonEquipable;
				}
				ShowEquipability( eq );
			} else {
				ShowEquipability(Equipability.NotEquipment);
			}

		} else {
			ShowEquipability(Equipability.NotEquipment);
			icon.enabled = false;
			bg_dark.GetComponent<Renderer>().enabled = false;
			rarity.gameObject.SetActive(false);
			quantity.text = string.Empty;
		}
		// Refreshes the highlight for the newly assigned index.
		ToogleSelected();
	}

	public void AutoSelect() {
		// Marks the click as programmatic, then takes the same path as a user click.
		autoclicked = true;
		OnClick();
	}

	/// <summary>
	/// Equipable and NotEquipment cells show no mark and can send (and in category 1 also receive);
	/// Equiped and NonEquipable cells only receive drops.
	/// </summary>
	private void ShowEquipability( Equipability e ) {
		Equipable = e;

		switch( e ) {
		case Equipability.Equipable:
			icon_equiped.SetActive(false);
			icon_none_equiped.SetActive(false);
			dnd.dragDir = (SceneInventory.self.itemsCategory == InventoryButton.Action.ShowItemsCategory1) ? AEDragnDropItem.DragDir.Both : AEDragnDropItem.DragDir.Send;
			break;
		case Equipability.Equiped:
			icon_equiped.SetActive(true);
			icon_none_equiped.SetActive(false);
			dnd.dragDir = AEDragnDropItem.DragDir.Receive;
			break;
		case Equipability.NonEquipable:
			icon_equiped.SetActive(false);
			icon_none_equiped.SetActive(true);
			dnd.dragDir = AEDragnDropItem.DragDir.Receive;
			break;
		case Equipability.NotEquipment:
			goto case Equipability.Equipable;
		}
	}

	private void ToogleSelected() {
		bool isSelected = index == SelectedIndex;
		// The new-item badge takes precedence: while an item is new, the selection highlight stays
		// hidden.
		if ( hasItem && NewEquipmentManager.Instance.ContainsID(item.Id) ) {
			icon_new_item.SetActive(true);
			icon_selected.GetComponent<Renderer>().enabled = false;
		} else {
			icon_selected.GetComponent<Renderer>().enabled = isSelected;
			icon_new_item.SetActive(false);
		}
	}

	/// <summary>
	/// Non-UNIT items are never equipable. An exclusive character id that is set and differs from
	/// the current unit's id rejects the item; otherwise it is equipable only if the current unit
	/// already lists equipment of the same type.
	/// </summary>
	public static bool CanEquipOnCurrentUnit(InventoryItemInfo item) {
		if( item.itemType == Saga.Common.RewardItemType.UNIT ) {
			if( item.equippmentInfo.exclusiveCharacterId != null &&
			    item.equippmentInfo.exclusiveCharacterId.Length != 0 &&
			    item.equippmentInfo.exclusiveCharacterId.Equals(InventoryUnitAssambler.self.CurrentUnit.CharacterID)==false) {
				return false;
			}
			foreach (EquippmentInfo unitEquipment in InventoryUnitAssambler.self.CurrentUnit.EquippedItems) {
				if( unitEquipment.equippmentType == item.equippmentInfo.equippmentType ) {
					return true;
				}
			}
		}
		return false;
	}
}
