/*
 * Runs player p1 through the Vault and Lottery chambers. Enter goes to the Map, opens the city
 * popup, picks a room and enters it, then returns the screen text. Each test then acts with
 * HostPlay and checks the cell icons, the top menu counters and the assembler singletons. Some
 * tests also check the server's recorded calls or stored documents, so some results are only
 * checked after leaving and entering again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Vault and the Lottery chambers, entered from the Map's city popup by the stand-in server's player p1
// (a sword, 3 potions and 5 ores in the bag, an empty vault of 10 slots, 50 gems, one bronze key).
[Collection("Host")]
public class VaultLotteryTests
{
	static string Enter(string room)
	{
		AdventureTests.EnterChamber("Map");
		// The waits between taps let the map, the city popup and the room choice come up before
		// each next tap.
		string o = HostPlay.Do("wait 150", "tap fm_City", "wait 20", "tap " + room, "wait 5", "tap bt_go", "sec 2", "screen");
		return o;
	}

	/// <summary>
	/// inVault true reads the vault grid, false the bag grid.
	/// </summary>
	static VaultItemUI Cell(bool inVault, int index) { return VaultItemUI.FindByIndex(index, inVault); }

	[Fact]
	public void VaultShowsTheBagAndTheVaultByCategory()
	{
		string screen = Enter("Vault");
		Assert.Equal("Vault", Chamber.CurrentChamberID);
		Assert.Contains("0/10", screen);
		Assert.True(Cell(false, 0).icon.enabled);
		Assert.False(Cell(true, 0).icon.enabled);
		screen = HostPlay.Do("tap bt_category4", "wait 5", "screen");
		// Category 4 lists the potions and ores. Matching whole trimmed lines stops a "3" or "5"
		// inside other text from passing.
		Assert.Contains("3", screen.Split('\n').Select(l => l.Trim()));
		Assert.Contains("5", screen.Split('\n').Select(l => l.Trim()));
		Assert.Contains("txt_item_potion", HostPlay.Do("tap inv_item_1", "wait 5", "screen"));
	}

	[Fact]
	public void VaultMovesTheSelectedItemIntoTheVaultAndBackAndLeavingSendsBothSides()
	{
		Enter("Vault");
		HostPlay.Do("tap bt_category4", "wait 5", "tap inv_item_1", "tap bt_move", "wait 5");
		Assert.Contains("1/10", HostPlay.Do("screen"));
		Assert.True(Cell(true, 0).icon.enabled);
		Assert.Equal("txt_item_potion", VaultItemsAssambler.self.AllItems[0].name);

		HostPlay.Do("tap bt_back", "sec 2");
		// Leaving sends requestVaultUpdate. Entering again reloads the vault, which now holds just
		// the one potion.
		Assert.Contains("requestVaultUpdate", GameServer.Server.Calls);
		Assert.Equal("Map", Chamber.CurrentChamberID);
		HostPlay.Do("tap fm_City", "wait 20", "tap Vault", "wait 5", "tap bt_go", "sec 2");
		Assert.Equal("txt_item_potion", VaultItemsAssambler.self.AllItems.Single().name);
	}

	[Fact]
	public void AnItemMovesBackIntoTheBagsLastFreeSlot()
	{
		Enter("Vault");
		HostPlay.Do("tap inv_item_0", "tap bt_move", "wait 5", "tap bt_back", "sec 2");
		// The stored bag document is edited between visits, so the next Vault entry reads the
		// smaller bag.
		var bag = App42.DocumentStore.Get("game_db", "pitems", "b1");
		bag["size"] = 4;	// potions, ores and the life: one slot left
		App42.DocumentStore.Put("game_db", "pitems", "b1", bag);
		HostPlay.Do("tap fm_City", "wait 20", "tap Vault", "wait 5", "tap bt_go", "sec 2", "tap vault_item_0", "tap bt_move", "wait 5");
		Assert.False(Cell(true, 0).icon.enabled);
		// The sword goes back into the bag's last slot with a count of 1, and its vault cell
		// empties.
		Assert.Equal(1, VaultPlayerItemsAssambler.self.FindItemByID("it_sword").itemCount);
	}

	[Fact]
	public void BreakingTheVaultsSwordTakesItOutOfTheVault()
	{
		Enter("Vault");
		HostPlay.Do("tap inv_item_0", "tap bt_move", "wait 5", "tap vault_item_0", "tap bt_break", "wait 20", "tap break_ok", "wait 20", "tap receive_ok", "wait 20");
		Assert.False(Cell(true, 0).icon.enabled);
	}

	[Fact]
	public void VaultBuysFiveMoreSlotsForGems()
	{
		Enter("Vault");
		HostPlay.Do("tap bt_add_slots", "wait 20", "tap bt_confirm", "sec 1");
		// 10 slots plus 5 is 15, and the gems fall from 50 to 40.
		Assert.Equal(15, VaultItemsAssambler.self.SlotsCount);
		Assert.Contains("0/15", HostPlay.Do("screen"));
		Assert.Equal(40, AETopMenuGems.self.Gems);
	}

	[Fact]
	public void VaultSellsTheSelectedItemsAndTheSaleRidesWithTheNextRequest()
	{
		Enter("Vault");
		int gold = AETopMenuGold.self.Gold;
		HostPlay.Do("tap bt_category4", "wait 5", "tap inv_item_2", "tap bt_sell", "wait 20", "tap sell_right", "tap sell_ok", "wait 20");
		// The sale drops the ores from 5 to 3 for 10 gold. After leaving, the inventory shows 3 as
		// well.
		Assert.Equal(gold + 10, AETopMenuGold.self.Gold);
		Assert.Equal(3, VaultPlayerItemsAssambler.self.FindItemByID("it_ore").itemCount);
		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Equal(3, InventoryTests.Count("it_ore"));
	}

	[Fact]
	public void LotteryShowsTheChestsAndKeysAndABronzeKeyOpensItsChest()
	{
		string screen = Enter("Lottery");
		Assert.Equal("Lottery", Chamber.CurrentChamberID);
		Assert.Contains("ltr_chest_title1", screen);
		// The key with miscItemAttribute 0 has a count of 1. Opening the bronze chest spends it,
		// bringing it to 0.
		Assert.Equal(1, SceneLottery.self.Data.userKeys.First(k => k.misc.miscItemAttribute == 0).itemCount);

		HostPlay.Do("tap bt_open_bronze", "sec 2", "tap LotteryChestAnims(Clone)", "sec 3");
		Assert.True(Host.FindObject("lottery_loot").activeSelf);
		Assert.Contains("txt_item_potion", HostPlay.Do("screen"));
		Assert.Equal(0, SceneLottery.self.Data.userKeys.First(k => k.misc.miscItemAttribute == 0).itemCount);
		HostPlay.Do("tap bt_loot_ok", "sec 1");
		Assert.False(Host.FindObject("lottery_loot").activeSelf);
	}

	[Fact]
	public void LotteryWithoutAKeyShowsTheNoKeysText()
	{
		Enter("Lottery");
		string screen = HostPlay.Do("tap bt_open_silver", "sec 1", "screen");
		Assert.True(Host.FindObject("lottery_no_keys").activeSelf);
		Assert.Contains("pop_ltr_no_keys_desc2", screen);
		// The attribute 1 key count is 0 here, and the no-keys panel is showing.
		Assert.Equal(0, SceneLottery.self.Data.userKeys.First(k => k.misc.miscItemAttribute == 1).itemCount);
	}
}
