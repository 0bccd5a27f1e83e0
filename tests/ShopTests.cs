/*
 * Enters the Shop chamber through ChamberPlay, taps its buttons, and compares the top menu's gem
 * counter with the stored player document, starting from 50 gems.
 */
using Xunit;

[Collection("Host")]
public class ShopTests
{
	[Fact]
	public void BuysPacksAndConsumablesWithGemsAndSavesThemOnLeave()
	{
		string shown = ChamberPlay.Enter("Shop");
		Assert.Contains("txt_item_ess_fire", shown);
		HostPlay.Do("tap bt_buy_pack", "wait 10", "tap bt_buy_item", "wait 10", "tap bt_consumables", "tap bt_buy", "wait 10", "tap bt_buy_item", "wait 10");
		// The two purchases take 20 and 8: 50 - 20 - 8 = 22.
		Assert.Equal(50 - 20 - 8, AETopMenuGems.self.Gems);
		// A further buy with 22 gems shows the no-gems popup and spends nothing.
		Assert.Contains("pop_no_gems_title", HostPlay.Do("tap bt_prev", "tap bt_buy", "wait 10", "screen"));
		Assert.Equal(22, AETopMenuGems.self.Gems);
		HostPlay.Do("tap bt_back", "sec 2");
		// After leaving with bt_back, the store holds 22 gems and both bought items.
		Assert.Equal(22, (int)ChamberPlay.Player()["gems"]);
		var bag = App42.DocumentStore.Get("game_db", "pitems", "b1").ToString();
		Assert.Contains("it_elixir", bag);
		Assert.Contains("it_ess_fire", bag);
	}

	[Fact]
	public void ConvertsGemsToGoldThroughTheConverterButton()
	{
		ChamberPlay.Enter("Shop");
		string shown = HostPlay.Do("tap bt_convert", "sec 1", "screen");
		Assert.Contains("500 txt_pack_small", shown);
		int gold = AETopMenuGold.self.Gold;
		shown = HostPlay.Do("tap bt_convert_pack", "wait 10", "tap bt_confirm", "sec 1", "screen");
		// The 500-gold pack costs 5 gems: 50 to 45, both on screen and in the stored player.
		Assert.Equal(gold + 500, AETopMenuGold.self.Gold);
		Assert.Equal(45, AETopMenuGems.self.Gems);
		Assert.Equal(45, (int)ChamberPlay.Player()["gems"]);
		Assert.True(AEPopup.GetPopUpByID("thx_purchase").Visible);
	}

	[Fact]
	public void PremiumPopupListsTheGemPackagesAndTheUnpaidPurchaseAddsNothing()
	{
		ChamberPlay.Enter("Shop");
		int gems = AETopMenuGems.self.Gems;
		string shown = HostPlay.Do("tap bt_gems", "wait 20", "screen");
		Assert.Contains("100 txt_gems_small 0.99 USD", shown);
		Assert.Contains("550 txt_gems_big 4.99 USD", shown);
		HostPlay.Do("tap bt_gem_pack", "wait 20");
		// An unpaid purchase closes the popup and records 0 bought gems, so both counters keep
		// their value.
		Assert.False(BuyPremiumPopUp.Instance.Popup.Visible);
		Assert.Equal(0, BuyPremiumPopUp.Instance.LastBoughtGems);
		Assert.Equal(gems, AETopMenuGems.self.Gems);
		Assert.Equal(gems, (int)ChamberPlay.Player()["gems"]);
	}
}
