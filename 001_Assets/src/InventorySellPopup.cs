/*
 * Runs the sell dialog for one inventory item, showing how many units are chosen and what they
 * earn. ShowItem fills the labels and layout, sets the count to 1 and opens the AEPopup fetched in
 * Awake. The popup's buttons reach the live instance through the static self field, which exists
 * only between Awake and OnDestroy. Clicked moves the count with wrap-around, and UpdateUI shows
 * it with the earnings; Ok hands the count to the scene that matches the current chamber.
 */
using UnityEngine;
using Saga.Database.Entities;

public class InventorySellPopUp : MonoBehaviour
{
	public enum Action
	{
		Left,
		Right,
		Ok,
		Cancel
	}

	public SpriteRenderer icon;
	public tk2dSprite rarity;
	public tk2dSprite costIcon;
	public TMPro.TextMeshPro title;
	public TMPro.TextMeshPro quantity;
	public TMPro.TextMeshPro goldEarn;
	public GameObject sellCountBlock;
	public GameObject sellPriceBlock;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no popup exists in the scene.
	/// </summary>
	public static InventorySellPopUp self;
	AEPopup popup;
	InventoryItemInfo item;
	int count;

	public int SellCount { get { return count; } }
	public int SellCountMax { get { return item.itemCount; } }

	void Awake() {
		self = this;
		popup = GetComponent<AEPopup>();
	}

	void OnDestroy() {
		self = null;
	}

	public void ShowItem(InventoryItemInfo item) {
		this.item = item;
		// Starts at zero so that the Clicked(Right) call below takes it to 1 and draws the real
		// labels.
		count = 0;
		title.text = ALTEVEL.Utils.GetItemTitle(item.name);
		quantity.text = "0/" + item.itemCount;
		goldEarn.text = "+0";

		// The true branch uses sprite "a025" at full scale and the false branch uses "a024" at
		// 0.85 scale.
		if( CoinsOrGemsPrice() ) {
			costIcon.SetSprite("a025");
			costIcon.scale = Vector3.one;
		} else {
			costIcon.SetSprite("a024");
			costIcon.scale = Vector3.one * 0.85f;
		}

		ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
		// The rarity badge appears only for units with a rarity other than R0.
		if( item.rarity != Saga.Common.Rarity.R0 && item.itemType == Saga.Common.RewardItemType.UNIT ) {
			rarity.GetComponent<Renderer>().enabled = true;
			rarity.SetSprite(R.RarityString[item.rarity]);
		} else {
			rarity.GetComponent<Renderer>().enabled = false;
		}

		// Units are sold whole, so the count selector is hidden and the price block moves up to y
		// = 0.85 in its place.
		sellCountBlock.SetActive( item.itemType != Saga.Common.RewardItemType.UNIT );
		Vector3 pos = sellPriceBlock.transform.localPosition;
		pos.y = (item.itemType == Saga.Common.RewardItemType.UNIT) ? 0.85f : -0.6f;
		sellPriceBlock.transform.localPosition = pos;

		Clicked(InventorySellPopUp.Action.Right);
		popup.Show();
	}

	public void Clicked(Action bt_type) {
		switch (bt_type) {
		case InventorySellPopUp.Action.Left:
			// Left steps down and wraps from 1 to the maximum; with itemCount 3, count goes 3, 2,
			// 1, 3.
			if( count > 1 ) {
				--count;
				UpdateUI();
			} else if( count == 1 ) {
				count = item.itemCount;
				UpdateUI();
			}
			break;
		case InventorySellPopUp.Action.Right:
			// Right steps up and wraps from the maximum to 1; with itemCount 3, count goes 1, 2,
			// 3, 1.
			if( count < item.itemCount ) {
				++count;
				UpdateUI();
			} else if( count == item.itemCount ) {
				count = 1;
				UpdateUI();
			}
			break;
		case InventorySellPopUp.Action.Cancel:
			popup.Hide();
			break;
		case InventorySellPopUp.Action.Ok:
			// Only the Inventory and Vault chambers get the sale, but the popup hides in every
			// case.
			if(Chamber.CurrentChamberID.Equals("Inventory")){
				SceneInventory.self.SellSelectedItem(count);
			}
			else if(Chamber.CurrentChamberID.Equals("Vault")){
				SceneVault.self.SellSelectedItem (count);
			}
			popup.Hide();
			break;
		}
	}

	void UpdateUI() {
		int price;
		CoinsOrGemsPrice(out price);
		quantity.text = string.Format("{0}/{1}", count, item.itemCount);
		// The total is the unit price times the count; costGems 20 and count 3 give "+60".
		goldEarn.text = "+" + price * count;
	}

	private bool CoinsOrGemsPrice() { int dummy; return CoinsOrGemsPrice(out dummy); }
	/// <summary>
	/// The price always comes from costGems, and the bool return picks the cost icon in ShowItem.
	/// </summary>
	private bool CoinsOrGemsPrice(out int price) {
		price = item.costGems;
		return false;
	}
}
