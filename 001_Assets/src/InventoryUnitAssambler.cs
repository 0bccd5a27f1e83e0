/*
 * Feeds a scroll view with the party's units repeated amplifier times so it scrolls as if endless,
 * maps each row back to a unit by modulo, and tracks the snapped row as the selected unit. The
 * scroll callbacks are wired only after the parent layout's first reshape. SetUnitsAndBattleSlots
 * must then supply a party, which links equipment to inventory items, computes battle stats and
 * scrolls to the middle. The static self reference lets other inventory classes reach the current
 * unit.
 */
using UnityEngine;
using Saga.Database.Entities;
using System.Collections.Generic;
using ALTEVEL;
using Saga.Common;

public class InventoryUnitAssambler : MonoBehaviour
{
	public AEScrollViewHandler scrollSquad;

	[HideInInspector] public RequestPlayerParty.PlayerPartyResult party;

	tk2dUILayout parentLayout;
	bool unitsReceived;
	int selected;

	public static InventoryUnitAssambler self;


	public bool UnitsReceived { get { return unitsReceived; } }
	/// <summary>
	/// Row modulo unit count: with 3 units, row 151 maps to unit 1. Without a party it divides by 1
	/// and returns the raw row.
	/// </summary>
	public int CurrentIndex { get { return selected % (party!=null?party.units.Count:1); } }
	public UnitInfo CurrentUnit { get { return (party!=null && CurrentIndex >= 0 && CurrentIndex < party.units.Count) ? party.units[CurrentIndex] : null; } }

	BattleStatsCalculator battleStats;
	/// <summary>
	/// Number of times the unit list is repeated in the scroll view.
	/// </summary>
	int amplifier = 100;



	/* Methods
	 * ======================================== */

	// Used to calculate the Unit stats.
	// the calculator will be placed on the scene by any scene that use this class. Need to find it when needed
	void Awake() {
		self = this;
		// Row extent follows the screen aspect: 16:9 gives about 1.78 × 40.96 × 0.5 ≈ 36.4.
		scrollSquad.itemExtend = ((float)Screen.width / (float)Screen.height) * 40.96f * 0.5f;
		scrollSquad.rowSpacing = 0;
		parentLayout = transform.parent.GetComponent<tk2dUILayout>();
		parentLayout.OnReshape += reshape;
	}

	void OnDestroy() {
		self = null;
	}

	void reshape(Vector3 a, Vector3 avvs) {
		// Unsubscribes itself, so the delegates are wired and data loaded only once.
		parentLayout.OnReshape -= reshape;
		scrollSquad.ScrollView.VisibleAreaLength -= 0.1f;
		scrollSquad.del_ItemsCount = ItemsCount;
		scrollSquad.del_SetItemAtRow = SetItemForRow;
		scrollSquad.del_MagnetizedAtRow = MagnetizedAtRow;
		scrollSquad.ReloadData();
	}

	int ItemsCount() {
		// One placeholder row without a party; otherwise, for example, 3 units × 100 = 300 rows.
		return party == null ? 1 : party.units.Count * amplifier;
	}

	void SetItemForRow (GameObject obj, int index) {
		InventoryUnitUI.ItemIndex t;
		// Fewer than 2 units gives Single; the outermost rows of the repeated range are First and
		// Last, e.g. row 299 for 3 units at amplifier 100.
		if( party == null || party.units.Count < 2 ) {
			t = InventoryUnitUI.ItemIndex.Single;
		} else if( index == 0 ) {
			t = InventoryUnitUI.ItemIndex.First;
		} else if( index == amplifier * party.units.Count - 1 ) {
			t = InventoryUnitUI.ItemIndex.Last;
		} else {
			t = InventoryUnitUI.ItemIndex.Intermediary;
		}
		obj.GetComponent<InventoryUnitUI>().SetUnit( (party!=null) ? party.units[ index % party.units.Count ] : null, t, (party!=null) ? index % party.units.Count : 0);
	}

	/// <summary>
	/// Runs when the view settles on a row: hides slot highlights on the cell found by the old
	/// selection, stores the row, and in category 1 rebuilds the item list, since equipability
	/// depends on the current unit.
	/// </summary>
	void MagnetizedAtRow(int row) {
		if( party != null && party.units != null && ALTEVEL.Mathg.Between(self.CurrentIndex, 0, party.units.Count - 1) ) {

			InventoryUnitUI unitUI = InventoryUnitUI.FindByIndex(selected);
			if(unitUI != null) { 
				unitUI.ToogleVisibleEquipableSlots(false, 0);
			}

			selected = row;
			if( SceneInventory.self.itemsCategory == InventoryButton.Action.ShowItemsCategory1 ) {
				InventoryItemAssambler.self.Refresh();
				InventoryItemUI.SelectedIndex = -1;
			}

			if( SceneInventory.self.unitInfoBox.Visible ) 
				SceneInventory.self.ShowCurrentUnitInfo( SceneInventory.self.unitInfoBox.ShowsDesc );
		}
	}

	public void SetUnitsAndBattleSlots(RequestPlayerParty.PlayerPartyResult party) {
		this.party = party;

		// A single unit is not repeated; larger parties keep the current amplifier.
		amplifier = party.units.Count > 1 ? amplifier : 1;
		battleStats = BattleStatsCalculator.FindInScene();

		RecalcStats();

		scrollSquad.ReloadData();
		// Starts mid-list so the user can scroll either way: 3 units gives row 150, which maps to
		// unit 0.
		scrollSquad.SetScrollToItem(party.units.Count * 50);
	}


	/// <summary>
	/// Requires a party and the calculator found in SetUnitsAndBattleSlots; each equipped entry is
	/// linked to its inventory item before stats are computed.
	/// </summary>
	public void RecalcStats() {
		foreach (UnitInfo unit in party.units) {
			foreach (EquippmentInfo e in unit.EquippedItems) {
				e._userData = InventoryItemAssambler.self.FindItemByID(e.ItemID);
			}
		}
		battleStats.calcStats(party.units, party.Actions);
	}

	public void Refresh() {
		scrollSquad.ReloadData();
	}

	public void Clear() {
		party = null;
	}

	public void ShowUnit(bool prevOrNext) {
		// true moves one row back, false one row forward.
		scrollSquad.SetScrollPositionAtRowAnimated(prevOrNext ? selected-1 : selected+1);
	}

	/// <summary>
	/// Collects non-empty item ids of all equipped entries; returns null when the party has no unit
	/// list.
	/// </summary>
	public List<string> GetEquipedItems() {
		List<string> retorno = new List<string>();
        if (party.units != null) {
			foreach (UnitInfo unit in party.units) {
				foreach (EquippmentInfo e in unit.EquippedItems) {
					if(e.ItemID.ToString() != null) {
						if(e.ItemID.ToString().Length > 0)
							retorno.Add(e.ItemID.ToString());
					}
				}
			}
			return retorno;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Counts uses per item id (the first use adds 1), lowers the stock, redraws the item list and
	/// applies the item to the current unit's battle slot.
	/// </summary>
	public void UnitUseItem(InventoryItemInfo item) {
		SceneInventory.self.hasUsedItem = true;
		if(SceneInventory.self.usedItems.ContainsKey(item.Id)){
			SceneInventory.self.usedItems[item.Id]++;
		}
		else {
			SceneInventory.self.usedItems.Add(item.Id,1);
		}
		item.itemCount --;
		InventoryItemAssambler.self.Refresh();
		battleStats.consumeItem(CurrentUnit.Slot,item);
	}
}
