/*
 * Confirmation popup for a shop purchase. ShowItem stores the item and quantity, fills in the
 * icon, rarity badge, currency icon, title and price, then shows the AEPopup on this object. When
 * the player confirms, DoBuyItems passes the stored item and count to SceneShop.AddBoughtItems.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;

public class ShopBuyItemPopup : MonoBehaviour
{
	public UniversalSprite icon;
	public tk2dBaseSprite rarity, icon_count;
	public TextMeshPro lb_pop_title, lb_title, lb_count, lb_price;

	public static ShopBuyItemPopup self = null;

	InventoryItemInfo item;
	int count;

	public AEPopup pop { get; private set; }

	void Awake()
	{
		self = this;
		pop = GetComponent<AEPopup>();
	}

	void OnDestroy()
	{
		self = null;
	}

	public void ShowItem(InventoryItemInfo item, int count)
	{
		this.item = item;
		this.count = count;

		if (item.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE) 
		{			
			icon.SetSprite(Utils.GetSpriteIconByItemType(item));
			lb_pop_title.text = LocalLang.findTextWithStringId("shop_pop_buy_lb_title");
		} 
		else 
		{			
			icon.SetSprite(item.icon);
			lb_pop_title.text = LocalLang.findTextWithStringId("shop_pop_buy_lb_title_01");
		}

		// The rarity badge appears only for avatar gear above Normal rarity.
		if (item.rarity != Saga.Common.Rarity.Normal && item.itemType == Saga.Common.RewardItemType.AVATARGEAR) 
		{
			rarity.GetComponent<Renderer>().enabled = true;
			rarity.SetSprite(R.RarityString[item.rarity]);
		}
		else
		{
			rarity.GetComponent<Renderer>().enabled = false;
		}

		// An item with a gem cost of 0 is shown with the coin icon, scaled to 0.85.
		icon_count.SetSprite(item.costGems == 0 ? "funds_coin_2" : "funds_gems");
		icon_count.scale = Vector3.one * (item.costGems == 0 ? 0.85f : 1f);

		var title = LocalLang.findTextWithStringId(item.name);
		// Clamp(24, 0, Length) works out to the smaller of 24 and the length. A 30-character title
		// is cut to 24; a 10-character title stays whole.
		lb_title.text = title.Substring(0, Mathf.Clamp(24, 0, title.Length));

		if (item.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE) 
		{			
			lb_count.text = "x" + count;
			// Consumables show count × unit price, using gems unless costGems is 0, so 3 at 20
			// shows "60". Other items show their own itemCount and a single price, with coins
			// taking precedence when costCoins is nonzero.
			lb_price.text = (count * (item.costGems == 0 ? item.costCoins : item.costGems)).ToString();
		}
		else
		{
			lb_count.text = "x" + item.itemCount;
			lb_price.text = (item.costCoins == 0 ? item.costGems : item.costCoins).ToString();
		}	 

		pop.Show();
	}

	public void DoBuyItems()
	{
		SceneShop.self.AddBoughtItems(item.itemID, count);   
	}
}
