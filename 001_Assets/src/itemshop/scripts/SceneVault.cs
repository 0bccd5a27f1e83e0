/*
 * Loads the vault, the inventory and the party in one batched request on entry, then fills the two
 * grid assemblers from the reply and passes the ids of equipped items to the inventory side.
 * Selection lives in VaultItemUI's two static indexes: SelectItem clears them, and SelectedInVault
 * reads them to tell which grid the selected item came from. Moves, sales and breaks change only
 * the local grids. Sales and breaks are also recorded in soldItems and breakItems, and Contents
 * adds them back when the leave hook builds the update.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;

// The vault: items moved between the player's inventory and the vault, sold or broken there; more vault slots for gems.
// Moves are saved on leave (requestVaultUpdate with both contents as they were before sales and breaks,
// which ride along with the next request as SellItems/BreakItems).
public class SceneVault : Chamber {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. VaultButton and VaultItemUI call the scene through
	/// it, so it is null while no vault scene is loaded.
	/// </summary>
	public static SceneVault self;

	public TMPro.TextMeshPro lb_item_title;
	public TMPro.TextMeshPro lb_item_desc;

	[HideInInspector]
	public ItemIDCountList breakItems = new ItemIDCountList();

	/// <summary>
	/// Holds one entry per item id and side (vault or inventory); selling more of the same item
	/// adds to that entry's count.
	/// </summary>
	InventoryItemSellInfoList soldItems = new InventoryItemSellInfoList();
	InventoryItemInfo selectedItem;
	/// <summary>
	/// Set from each VaultItems reply in Enter, so it stays at its old value, or 0, until the reply
	/// arrives.
	/// </summary>
	int vaultExpandCost;

	protected override void Awake() {
		base.Awake();
		self = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		self = null;
	}

	/// <summary>
	/// Resets the session state before any request, so sales and breaks from an earlier visit are
	/// not counted again.
	/// </summary>
	protected override void Enter() {
		breakItems.Clear();
		soldItems = new InventoryItemSellInfoList();
		SelectItem(null);
		AETopMenu.OnLeaveSceneDelegated = OnLeaveSceneDelegated;

		AETopMenu.self.RequestData((voidEmpty finilize) => {
			UnifiedRequest.Instance.AppendRequest(RequestMode.VaultItems, RequestMode.PlayerInventory, RequestMode.PlayerParty);
			UnifiedRequest.Instance.Send((UnifiedRequest.Output data) => {
				// base.Enter runs only once the data has arrived, and finilize is called last,
				// after both grids are filled.
				base.Enter();
				vaultExpandCost = data.VaultItems.VaultExpandCost;
				List<string> equipped = new List<string>();
				foreach (UnitInfo unit in data.Squad.units) {
					foreach (EquippmentInfo e in unit.EquippedItems) {
						// Empty equipment slots have a null or empty id and are skipped.
						if (e.ItemID != null && e.ItemID.ToString().Length > 0) equipped.Add(e.ItemID.ToString());
					}
				}
				VaultItemsAssambler.self.SetItems(data.VaultItems.items, data.VaultItems.VaultSize);
				VaultPlayerItemsAssambler.self.SetItems(data.Inventory.items, data.Inventory.InventorySize, equipped);
				finilize();
			});
		});
	}

	public void SelectItem(InventoryItemInfo item) {
		selectedItem = item;
		lb_item_title.text = item == null ? string.Empty : Utils.GetItemTitle(item.name);
		lb_item_desc.text = item == null ? string.Empty : LocalLang.findTextWithStringId(item.description);
		// Going through VaultItemUI's setters also redraws the highlight of every cell.
		if (item == null) {
			VaultItemUI.SelectedInventoryIndex = -1;
			VaultItemUI.SelectedVaultIndex = -1;
		}
	}

	bool SelectedInVault {
		get { return VaultItemUI.SelectedVaultIndex != -1; }
	}

	public void ButtonClick(VaultButton.Action action) {
		switch (action) {
		case VaultButton.Action.ShowItemsCategory1:
		case VaultButton.Action.ShowItemsCategory2:
		case VaultButton.Action.ShowItemsCategory3:
		case VaultButton.Action.ShowItemsCategory4:
			SelectItem(null);
			VaultPlayerItemsAssambler.self.ShowCategory(action);
			break;

		case VaultButton.Action.MoveItem:
			if (selectedItem == null) break;
			// A move first checks the destination grid for room; when it is full, the inv_full
			// popup shows and nothing moves. The item is removed from the source before it is
			// added to the destination.
			if (SelectedInVault) {
				if (!VaultPlayerItemsAssambler.self.HasFreeSlotForItem(selectedItem)) {
					AEPopup.GetPopUpByID("inv_full").Show();
					break;
				}
				VaultItemsAssambler.self.RemoveItem(selectedItem);
				VaultPlayerItemsAssambler.self.AddItem(selectedItem);
			} else {
				if (!VaultItemsAssambler.self.HasFreeSlotsForItem(selectedItem)) {
					AEPopup.GetPopUpByID("inv_full").Show();
					break;
				}
				VaultPlayerItemsAssambler.self.RemoveItem(selectedItem);
				VaultItemsAssambler.self.AddItem(selectedItem);
			}
			SelectItem(null);
			break;

		case VaultButton.Action.SellItem:
			if (selectedItem != null) InventorySellPopUp.self.ShowItem(selectedItem);
			break;

		case VaultButton.Action.BreakItem:
			// Only the first entry of the item's items list goes to the break popup, so an item
			// with an empty list cannot be broken here.
			if (selectedItem != null && selectedItem.items.Count != 0) InventoryBreakPopUp.self.ShowItem(selectedItem, selectedItem.items[0]);
			break;

		case VaultButton.Action.AddSlots:
			// Gems are checked locally before the confirmation. The cost is taken from the local
			// counter only after the server answers, and the vault grows by the slot count in the
			// reply.
			if (AETopMenuGems.self.Gems < vaultExpandCost) {
				AENoFunds.self.Show(AENoFunds.Mode.Gems);
				break;
			}
			PurchaseConfirmPopup.self.Show(PurchaseConfirmPopup.Currency.Gems, vaultExpandCost.ToString(), (bool ok) => {
				if (!ok) return;
				UnifiedRequest.Instance.AppendRequest(RequestMode.VaultAddSlots);
				UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
				UnifiedRequest.Instance.Send((UnifiedRequest.Output data) => {
					AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - vaultExpandCost, true);
					VaultItemsAssambler.self.UpdateVaultSlots(data.VaultAddedSlots.SlotsCount);
				});
			});
			break;
		}
	}

	/// <summary>
	/// selectedItem must be set, because its Id is read with no null check. Example: selling 3 of
	/// an item priced 10 coins adds 30 gold. Gems are credited only when costCoins is 0.
	/// </summary>
	public void SellSelectedItem(int count) {
		InventoryItemInfo item = selectedItem;
		bool inVault = SelectedInVault;
		// Matches on the id's string form and on the side, so the same item sold from both grids
		// makes two entries.
		InventoryItemSellInfo sellInfo = soldItems.Find(obj => obj.itemId.ToString().Equals(item.Id.ToString()) && obj.inVault == inVault);
		if (sellInfo == null) soldItems.Add(new InventoryItemSellInfo(item.Id, count, inVault));
		else sellInfo.count += count;

		if (item.costCoins != 0) AETopMenuGold.self.UpdateGold(AETopMenuGold.self.Gold + count * item.costCoins, true);
		else AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems + count * item.costGems, true);

		if (inVault) VaultItemsAssambler.self.RemoveItem(item, count);
		else VaultPlayerItemsAssambler.self.RemoveItem(item, count);
		SelectItem(null);
	}

	// id -> count of a side, with what was sold or broken there put back (the server takes those off itself)
	Dictionary<string, int> Contents(InventoryItemInfoList items, bool inVault) {
		Dictionary<string, int> d = new Dictionary<string, int>();
		foreach (InventoryItemInfo ii in items) d[ii.Id.ToString()] = ii.itemCount;
		// Example: the vault grid shows 3 of an item after 2 were sold and 1 was broken there, so
		// 3 + 2 + 1 = 6 is reported for the vault.
		foreach (InventoryItemSellInfo s in soldItems) if (s.inVault == inVault) Add(d, s.itemId.ToString(), s.count);
		foreach (ItemIDCount b in breakItems) if (b.isVault == inVault) Add(d, b.id, b.count);
		// Ids whose total is 0 or less are dropped. The keys are copied to a list first because a
		// dictionary cannot change while it is being enumerated.
		foreach (string id in new List<string>(d.Keys)) if (d[id] <= 0) d.Remove(id);
		return d;
	}

	static void Add(Dictionary<string, int> d, string id, int count) {
		d[id] = (d.ContainsKey(id) ? d[id] : 0) + count;
	}

	void OnLeaveSceneDelegated() {
		// Each block is skipped when its list is empty. The last level loads once
		// RequestVaultUpdate's request answers.
		if (soldItems.Count != 0) {
			UnifiedRequest.Instance.AppendRequest(RequestMode.SellItems);
			UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			UnifiedRequest.Instance.AppendInputField(InputParam.SellItems, Utils.GetSoldItems(soldItems));
		}
		if (breakItems.Count != 0) {
			UnifiedRequest.Instance.AppendRequest(RequestMode.BreakItems);
			UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			UnifiedRequest.Instance.AppendInputField(InputParam.BreakItems, breakItems);
		}
		RequestVaultUpdate.New(PlayerInfo.sharedInstance.playerId,
			Contents(VaultItemsAssambler.self.AllItems, true),
			Contents(VaultPlayerItemsAssambler.self.AllItems, false),
			(SagaRequest request) => Utils.LoadLastLevel());
	}
}
