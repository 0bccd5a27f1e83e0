/*
 * Plays the Blacksmith chamber, reached from the Map's city popup, and checks both the screen and
 * what the server reports through InventoryTests.Ask. Enter leads each test in and returns the
 * first screen. Smith fetches the schematic state, and Shown tells whether a popup is visible. The
 * starting values in the header (50 gems, 5 ore, 1200 coins) give the worked numbers in the
 * asserts.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The Blacksmith chamber: entered from the Map's city popup as p1 (axe schematic learned, sword not;
// 2 slots, blacksmith level 1; 5 ore, 50 gems, 1200 coins).
[Collection("Host")]
public class BlacksmithTests
{
	static string Enter()
	{
		InventoryTests.Enter("fm_City");
		return HostPlay.Do("tap Blacksmith", "wait 5", "tap bt_go", "sec 2", "screen");
	}

	/// <summary>
	/// The server's schematic state: the schemas with their learned flags, "ssc" for slots and
	/// "bLvl" for the blacksmith level.
	/// </summary>
	static JObject Smith() { return InventoryTests.Ask("requestBlacksmithSchematics"); }

	static bool Shown(string popup) { return AEPopup.GetPopUpByID(popup).Visible; }

	[Fact]
	public void CraftingTheLearnedAxeShowsItSpendsGemsAndOreAndWithTooLittleOreOffersTheShop()
	{
		string screen = Enter();
		// Ore held over ore needed: 5/3 before crafting, and 5 − 3 = 2 after.
		Assert.Contains("5/3", screen);
		string got = HostPlay.Do("tap bt_craft", "wait 10", "tap bt_craft_ok", "sec 2", "screen");
		Assert.True(Shown("receive_equip_item"));
		Assert.Contains("2/3", got);
		// 50 − 3 = 47 gems, shown in the top menu and matched by the server's status bar below.
		Assert.Equal(47, AETopMenuGems.self.Gems);
		Assert.Equal(1, InventoryTests.Count("it_axe"));
		Assert.Equal(2, InventoryTests.Count("it_ore"));
		Assert.Equal(47, (int)InventoryTests.Ask("requestStatusBarInfo")["gems"]);

		HostPlay.Do("tap bt_receive_equip_ok", "sec 1", "tap bt_craft", "wait 10");
		// With only 2 ore of the 3 needed, crafting opens the no_essences popup, whose button
		// leads to the Shop.
		Assert.True(Shown("no_essences"));
		HostPlay.Do("tap bt_go_shop", "sec 2");
		Assert.Equal("Shop", Chamber.CurrentChamberID);
	}

	[Fact]
	public void LearningTheSwordAndScrappingTheAxeChangeTheLearnedSchematics()
	{
		Enter();
		string learned = HostPlay.Do("tap bt_go_schematics", "sec 1", "tap schem_UL_0", "wait 5", "tap bt_learn", "wait 10", "tap bt_learn_ok", "sec 1", "screen");
		// Learning fills 2 of 2 slots and costs a gem: 50 − 1 = 49.
		Assert.Contains("2<#FF9300FF>/</color>2", learned);
		Assert.Equal(49, AETopMenuGems.self.Gems);

		string scrapped = HostPlay.Do("tap schem_L_0", "wait 5", "tap bt_scrap", "wait 10", "tap bt_scrap_ok", "sec 1", "screen");
		Assert.Contains("1<#FF9300FF>/</color>2", scrapped);
		var schemas = Smith()["schemas"];
		Assert.False((bool)schemas.First(s => (string)s["iid"] == "it_axe")["learned"]);
		Assert.True((bool)schemas.First(s => (string)s["iid"] == "it_sword")["learned"]);
	}

	[Fact]
	public void BoughtSlotsAreCountedAndPaidInGems()
	{
		Enter();
		string screen = HostPlay.Do("tap bt_go_schematics", "sec 1", "tap bt_add_slots", "wait 10", "tap bt_slots_ok", "sec 1", "screen");
		// The bought slot raises the count to 3 and costs 50 − 47 = 3 gems.
		Assert.Contains("1<#FF9300FF>/</color>3", screen);
		Assert.Equal(3, (int)Smith()["ssc"]);
		Assert.Equal(47, (int)InventoryTests.Ask("requestStatusBarInfo")["gems"]);
	}

	[Fact]
	public void TheBlacksmithLevelsUpForCoinsUntilHeReachesThePlayersLevel()
	{
		Enter();
		string price = HostPlay.Do("tap bt_lvl_up", "wait 10", "screen");
		Assert.True(Shown("up-blacksmith"));
		Assert.Contains("500", price);
		string screen = HostPlay.Do("tap bt_up_ok", "sec 1", "screen");
		Assert.Contains("LVL</color> 2", screen);
		// 1200 − 500 = 700 coins.
		Assert.Equal(700, AETopMenuGold.self.Gold);
		Assert.Equal(2, (int)Smith()["bLvl"]);

		HostPlay.Do("tap bt_lvl_up", "wait 10");
		// At level 2 the blacksmith has reached p1's level, so a second attempt opens bs_low_level
		// instead of the price popup.
		Assert.True(Shown("bs_low_level"));
		Assert.False(Shown("up-blacksmith"));
	}
}
