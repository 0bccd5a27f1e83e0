/*
 * Sends the server the equipment changes a player made to their units, as "eitems" and "uitems"
 * lists. Callers snapshot the units with GetInitial before editing and with GetFinal after
 * editing. PrepareLists then compares the two snapshots to fill EquipItems and UnequipItems. New
 * sends those lists with the player id to "requestInventoryToogleEquip".
 */
using Saga.Database;
using Saga.Security;

public class RequestInventoryToogleEquip : SagaRequest
{
	protected InventoryToogleEquipedItems items;
	protected SafeString playerId = string.Empty;

	public static RequestInventoryToogleEquip New(string pid, InventoryToogleEquipedItems someItems, RequestFinishedDelegate finished, RequestStartedDelegate started = null ){
		RequestInventoryToogleEquip r = new RequestInventoryToogleEquip();
		r.playerId = pid;
		r.items = someItems;
		if(started!=null) r.OnRequestStarted += started;
		if(finished!=null) r.OnRequestFinished += finished;
		r.start();
		return r;
	}

	public override void send() {
		SimpleJSON.JSONClass data = new SimpleJSON.JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("items", items.ToJSON);

		RunJavaCode("requestInventoryToogleEquip", data, this);
	}
}


[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<InventoryToogleEquipedItems>))]
public class InventoryToogleEquipedItems : DbBase {
	[Db("eitems")]
	public InventoryToogleEquipedItemsList EquipItems { get; set; }
	[Db("uitems")]
	public InventoryToogleEquipedItemsList UnequipItems { get; set; }

	/// <summary>
	/// Snapshots of every equipped entry, taken before and after editing; they are kept out of the
	/// serialized data because they have no Db attribute.
	/// </summary>
	private InventoryToogleEquipedItemsList list_ini;
	private InventoryToogleEquipedItemsList list_fin;


	public InventoryToogleEquipedItems() {
		EquipItems = new InventoryToogleEquipedItemsList();
		UnequipItems = new InventoryToogleEquipedItemsList();
	}

	public void GetInitial( UnitInfoList units ) {
		list_ini = new InventoryToogleEquipedItemsList(units);
	}

	public void GetFinal( UnitInfoList units ) {
		list_fin = new InventoryToogleEquipedItemsList(units);
	}

	/// <summary>
	/// Requires GetInitial and GetFinal to have been called first. Results are added to the
	/// existing lists, so each call appends again.
	/// </summary>
	public void PrepareLists() {
		foreach (InventoryToogleEquipedItem ini in list_ini) {
			// The loop value is copied into a local so the lambda captures this iteration's entry.
			InventoryToogleEquipedItem item = ini;
			// Removes final entries that match an initial one on equipment slot, unit slot and
			// item id, which leaves only the slots that changed.
			list_fin.RemoveAll( (InventoryToogleEquipedItem obj) => (item.EquipmentSlot == obj.EquipmentSlot && item.UnitSlot == obj.UnitSlot && item.ItemID == obj.ItemID) );
		}
		foreach (InventoryToogleEquipedItem fin in list_fin) {
			// An empty item id means the slot was emptied. For example, if a weapon slot went from
			// "x" to "", the entry goes to UnequipItems; if it went from "x" to "y", it goes to
			// EquipItems.
			if(fin.ItemID.Length == 0) {
				UnequipItems.Add(fin);
			}
			else {
				EquipItems.Add(fin);
			}
		}
	}

}

[System.ComponentModel.TypeConverter(typeof(JSONTableConverter<InventoryToogleEquipedItemsList, InventoryToogleEquipedItem>))]
public class InventoryToogleEquipedItemsList : DbTable<InventoryToogleEquipedItem> {
	public InventoryToogleEquipedItemsList() : base() { }
	/// <summary>
	/// Flattens the units into one entry per equipped item, each keyed by equipment slot and unit
	/// slot.
	/// </summary>
	public InventoryToogleEquipedItemsList(UnitInfoList units) : base() {
		foreach (UnitInfo unitInfo in units) {
			foreach (EquippmentInfo equipInfo in unitInfo.EquippedItems) {
				this.Add(new InventoryToogleEquipedItem(equipInfo.Slot, unitInfo.Slot, equipInfo.ItemID));
			}
		}
	}
}

[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<InventoryToogleEquipedItem>))]
public class InventoryToogleEquipedItem : DbBase {
	[Db("eslot")]
	public Saga.Common.EquippmentSlot EquipmentSlot { get; set; }
	[Db("uslot")]
	public Saga.Common.Slots UnitSlot { get; set; }
	[Db("itemID")]
	public string ItemID { get; set; }

	public InventoryToogleEquipedItem() { }

	public InventoryToogleEquipedItem(Saga.Common.EquippmentSlot EquipmentSlot, Saga.Common.Slots unitSlot, string ItemID)	{
		this.EquipmentSlot = EquipmentSlot;
		this.UnitSlot = unitSlot;
		this.ItemID = ItemID;
	}
}
