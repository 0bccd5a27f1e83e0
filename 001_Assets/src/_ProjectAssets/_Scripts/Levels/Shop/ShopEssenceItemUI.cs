/*
 * A single row in the essence-pack list. SetItem fills the labels, and Start wires the buy button
 * to OnBuy. OnBuy opens the purchase popup with a quantity of 1 if the player can afford it, and
 * the gems no-funds panel otherwise.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;

public class ShopEssenceItemUI : MonoBehaviour
{
	public tk2dBaseSprite icon;
	public TextMeshPro lb_title, lb_desc, lb_count, lb_price;
	public Button bt_buy;
	
	InventoryItemInfo item;

	void Start()
	{
		bt_buy.uiItem.OnClick += OnBuy;
	}

	bool CanBuy(out bool coins)
	{
		// Pays in coins whenever costCoins is nonzero, otherwise in gems, and checks against the
		// matching balance in the top menu.
		coins = item.costCoins != 0;

		return (coins ? item.costCoins : item.costGems) <= (coins ? AETopMenuGold.self.Gold : AETopMenuGems.self.Gems);
	}

	public void SetItem(InventoryItemInfo item)
	{
		this.item = item;
		icon.SetSprite(item.icon);
		lb_title.text = LocalLang.findTextWithStringId(item.name);
		lb_desc.text = LocalLang.findTextWithStringId(item.description);
		lb_count.text = "x" + item.itemCount;
		lb_price.text = (item.costCoins != 0 ? item.costCoins : item.costGems).ToString();
	}

	public void OnBuy()
	{
		bool coins;
		var bCanBuy = CanBuy(out coins);

		if (bCanBuy)
		{
			ShopBuyItemPopup.self.ShowItem(item, 1);
		}
		else
		{
			AENoFunds.self.Show(AENoFunds.Mode.Gems);
		}
	}
}
