/*
 * A single consumable row with a quantity picker that wraps between 1 and 10. Buy checks the total
 * cost against the player's balance, then opens ShopBuyItemPopup with the chosen count. The row
 * subscribes to that popup's hide event so it can reset its count to 1 once the popup closes.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;

public class ShopItemUI : MonoBehaviour
{
	public SpriteRenderer icon;
	public tk2dBaseSprite rarity;
	public tk2dSprite price_icon;
	public TextMeshPro lb_title, lb_desc, lb_count, lb_price;
	public GameObject bt_prev, bt_next;

	InventoryItemInfo item;
	int count = 1;
	readonly int maxCount = 10;

	bool CanBuy(out bool coins)
	{
		// Pays in coins only when costGems is 0. The whole quantity has to be affordable: 4 × 20 =
		// 80 gems needs at least 80.
		coins = item.costGems == 0;
		return (count * (coins ? item.costCoins : item.costGems)) <= (coins ? AETopMenuGold.self.Gold : AETopMenuGems.self.Gems);
	}

	void on_pop_buy_did_hide()
	{
		count = 1;

        if (count == 0)
        {
			SceneShop.self.scrollViewConsumables.ReloadData();
        }
        else
        {
			lb_count.text = count + "/" + maxCount;
			lb_price.text = (count * (item.costGems == 0 ? item.costCoins : item.costGems)).ToString();
		}

		// Unsubscribing keeps this handler to one run per Buy click; it is subscribed again on the
		// next Buy.
		ShopBuyItemPopup.self.pop.OnDidHide -= on_pop_buy_did_hide;
	}

	void refresh_updatable_data()
	{
		lb_count.text = count + "/" + maxCount;
		// Shows, for example, "3/10" with price 60 when 3 are picked at 20 each.
		lb_price.text = (count * (item.costGems == 0 ? item.costCoins : item.costGems)).ToString();
	}

	public void SetItem(InventoryItemInfo item)
	{
		this.item = item;

		Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item));
		
		if (item.rarity != Saga.Common.Rarity.Normal && item.itemType == Saga.Common.RewardItemType.AVATARGEAR) 
		{
			rarity.GetComponent<Renderer>().enabled = true;
			rarity.SetSprite(R.RarityString[item.rarity]);
		}
		else
		{
			rarity.GetComponent<Renderer>().enabled = false;
		}

		// Consumables start at a quantity of 1; other items use their own itemCount.
		count = item.itemType == Saga.Common.RewardItemType.BOOSTERCONSUMABLE ? 1 : item.itemCount;
		price_icon.SetSprite(item.costGems == 0 ? "funds_coin_2" : "funds_gems");
		price_icon.scale = Vector3.one * (item.costGems == 0 ? 1f : 0.85f);

		lb_title.text = LocalLang.findTextWithStringId(item.name);
		lb_desc.text = LocalLang.findTextWithStringId(item.description);

		refresh_updatable_data();
	}

	public void ButtonClick(ShopItemUIButton.Action action)
	{
		switch (action)
		{
			case ShopItemUIButton.Action.Buy:

				bool coins;
				var bCanBuy = CanBuy(out coins);

				if (bCanBuy)
				{
					ShopBuyItemPopup.self.pop.OnDidHide += on_pop_buy_did_hide;

					ShopBuyItemPopup.self.ShowItem(item, count);
				}
				else
				{
					AENoFunds.self.Show(AENoFunds.Mode.Gems);
				}
				
				break;
			case ShopItemUIButton.Action.CountAdd:
                // Going up past 10 wraps to 1.
                if (count + 1 <= maxCount)
                {
					count++;
                }
                else
                {
					count = 1;
                }

				refresh_updatable_data();
				break;
			case ShopItemUIButton.Action.CountReduce:
                // Going down below 1 wraps to 10.
                if (count - 1 > 0)
                {
					count--;
                }
                else
                {
					count = maxCount;
                }

				refresh_updatable_data();
				break;
		}
	}
}
