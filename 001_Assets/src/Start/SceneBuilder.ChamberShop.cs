/*
 * Builds the Shop chamber's two item lists, each from one sample row, along with the category
 * buttons and the buy_item popup. Two helpers then build the currency converter, thx_purchase and
 * purchase_confirm popups. Those three popups get a null parent rather than the chamber. The
 * chamber's bt_convert reaches the converter only at click time, through
 * CurrencyConverterPopup.self.
 */
using UnityEngine;

// The Shop chamber (SceneShop): consumables and essence packs, the buy_item popup, the currency
// converter (a scene button opened it) and the purchase confirmation popup.
public static partial class SceneBuilder
{
	static partial void BuildChamber_Shop(GameObject chamber)
	{
		var shop = chamber.GetComponent<SceneShop>();
		shop.shop_icon = Tk(chamber, "shop_icon");

		GameObject row;
		// ChScroll hands back the list's sample row through row; the same variable is reused for
		// the essences list below.
		shop.scrollViewConsumables = ChScroll(chamber, "scrollViewConsumables", 3, out row);
		var item = row.AddComponent<ShopItemUI>();
		item.icon = IconRenderer(row, "icon");
		item.rarity = Tk(row, "rarity");
		item.price_icon = Tk(row, "price_icon");
		item.lb_title = Lb(row, "lb_title");
		item.lb_desc = Lb(row, "lb_desc");
		item.lb_count = Lb(row, "lb_count");
		item.lb_price = Lb(row, "lb_price");
		ShopItemUIButton bt;
		(bt = ChBt<ShopItemUIButton>(row, "bt_buy")).itemUI = item;
		(bt = ChBt<ShopItemUIButton>(row, "bt_next")).itemUI = item;
		// bt is reassigned by each of the three ChBt calls, so this action and this gameObject
		// belong to bt_next; bt_buy only gets its itemUI.
		bt.action = ShopItemUIButton.Action.CountAdd;
		item.bt_next = bt.gameObject;
		(bt = ChBt<ShopItemUIButton>(row, "bt_prev")).itemUI = item;
		bt.action = ShopItemUIButton.Action.CountReduce;
		item.bt_prev = bt.gameObject;

		shop.scrollViewEssences = ChScroll(chamber, "scrollViewEssences", 3, out row);
		var ess = row.AddComponent<ShopEssenceItemUI>();
		ess.icon = Tk(row, "icon");
		ess.lb_title = Lb(row, "lb_title");
		ess.lb_desc = Lb(row, "lb_desc");
		ess.lb_count = Lb(row, "lb_count");
		ess.lb_price = Lb(row, "lb_price");
		ess.bt_buy = ChBt<ALTEVEL.Button>(row, "bt_buy_pack");

		shop.categoryButtons = Child(chamber, "categoryButtons");
		ChBt<ShopButton>(shop.categoryButtons, "bt_consumables").action = ShopButton.Action.ShowCategory1;
		ChBt<ShopButton>(shop.categoryButtons, "bt_essences").action = ShopButton.Action.ShowCategory2;
		// The lambda reads CurrencyConverterPopup.self only when clicked, so the converter that
		// BuildCurrencyConverter creates further down does not need to exist yet.
		ChBt<ALTEVEL.Button>(chamber, "bt_convert").del_OnClick = () => CurrencyConverterPopup.self.Show();

		AEPopup pop = ChPopup(chamber, "buy_item", typeof(ShopBuyItemPopup));
		var buy = pop.GetComponent<ShopBuyItemPopup>();
		buy.icon = ChUniversal(pop.gameObject, "icon");
		buy.rarity = Tk(pop.gameObject, "rarity");
		buy.icon_count = Tk(pop.gameObject, "icon_count");
		buy.lb_pop_title = Lb(pop.gameObject, "lb_pop_title");
		buy.lb_title = Lb(pop.gameObject, "lb_title");
		buy.lb_count = Lb(pop.gameObject, "lb_count");
		buy.lb_price = Lb(pop.gameObject, "lb_price");
		ChBt<ShopButton>(pop.gameObject, "bt_buy_item").action = ShopButton.Action.BuyItem;
		ChBt<ShopButton>(pop.gameObject, "bt_cancel_buy").action = ShopButton.Action.CancelBuy;

		BuildCurrencyConverter();
		BuildPurchaseConfirm();
	}

	static void BuildCurrencyConverter()
	{
		// Built with a null parent instead of a chamber, as are thx_purchase and purchase_confirm.
		AEPopup pop = ChPopup(null, "currency_converter", typeof(CurrencyConverterPopup));
		GameObject row;
		pop.GetComponent<CurrencyConverterPopup>().scrollView = ChScroll(pop.gameObject, "scrollView", 3, out row);
		var item = row.AddComponent<CurrencyConverterPopupItem>();
		item.lb_title = Lb(row, "lb_title");
		item.lb_desc1 = Lb(row, "lb_desc1");
		item.lb_desc2 = Lb(row, "lb_desc2");
		item.lb_price = Lb(row, "lb_price");
		item.icon = Tk(row, "icon");
		item.bt_buy = ChBt<CurrencyConverterPopupButton>(row, "bt_convert_pack");
		ChBt<CurrencyConverterPopupButton>(pop.gameObject, "bt_converter_close").action = CurrencyConverterPopupButton.Action.DismissPopup;
		// thx_purchase gets no controller type, and nothing is wired to it beyond the popup
		// itself.
		ChPopup(null, "thx_purchase");
	}

	static void BuildPurchaseConfirm()
	{
		AEPopup pop = ChPopup(null, "purchase_confirm", typeof(PurchaseConfirmPopup));
		var confirm = pop.GetComponent<PurchaseConfirmPopup>();
		confirm.lb_cost = Lb(pop.gameObject, "lb_cost");
		confirm.icon_currency = Tk(pop.gameObject, "icon_currency");
		foreach (PurchaseConfirmPopupButton.Action a in new[] { PurchaseConfirmPopupButton.Action.Confirm, PurchaseConfirmPopupButton.Action.Cancel })
		{
			// Confirm gets bt_confirm and Cancel gets bt_cancel; each button also gets a glow
			// sprite of its own.
			var bt = ChBt<PurchaseConfirmPopupButton>(pop.gameObject, a == PurchaseConfirmPopupButton.Action.Confirm ? "bt_confirm" : "bt_cancel");
			bt.action = a;
			bt.glow = Tk(bt.gameObject, "glow");
		}
	}
}
