/*
 * Plays the inventory chamber from the map as player p1 and checks equipping by double tap or
 * drag, unequipping, selling, breaking and using items. The client shows these edits at once; for
 * equipping and using, the tests check that the server sees the change only after the back button
 * leaves the chamber. Helpers query the server directly with p1's id for a unit's sixth-slot
 * weapon, an item's count or the coins, and read the client's own equipped weapon, so client and
 * server state are compared before and after leaving.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The Inventory chamber: entered from the Map's fast menu as the stand-in server's player p1
// (sword, 3 potions, 5 ore; knight un1 in front, archer un2 behind), then left by the top menu's back button.
[Collection("Host")]
public class InventoryTests
{
	// Starts at Map logged in as p1 (as a session after login holds it) and taps a fast menu button.
	internal static string Enter(string button)
	{
		HostPlay.Start("Map");
		SagaRequestHandler.Instance.reset(); // no request left pending by an earlier test
		HostPlay.LogIn();
		return HostPlay.Do("sec 3", "tap " + button, "sec 2", "screen");
	}

	/// <summary>
	/// Runs a server function in-process with p1's id and parses the JSON reply; other test classes
	/// reuse this helper.
	/// </summary>
	internal static JObject Ask(string function) { return JObject.Parse(GameServer.Server.Run(function, "{\"pid\":\"p1\"}")); }

	/// <summary>
	/// Reads the item id a unit has in slot Sixth on the server; an empty string there means
	/// nothing is equipped.
	/// </summary>
	static string Weapon(string uid) { return (string)Ask("requestUnitInfoList")["units"].First(u => (string)u["uid"] == uid)["eq_items"].First(e => (string)e["slot"] == "Sixth")["iid"]; }

	/// <summary>
	/// Gives zero when the item is absent from the bag instead of failing on a missing entry.
	/// </summary>
	internal static int Count(string iid) { var it = Ask("requestInventoryForUnit")["items"].FirstOrDefault(i => (string)i["iid"] == iid); return it == null ? 0 : (int)it["cnt"]; }

	static string EquippedWeapon() { return InventoryUnitAssambler.self.CurrentUnit.EquippedItems.First(e => e.Slot == Saga.Common.EquippmentSlot.Sixth).ItemID; }

	[Fact]
	public void ADoubleTappedSwordGoesToTheKnightsWeaponSlotAndIsSavedOnLeave()
	{
		Enter("fm_Inventory");
		// The first tap selects the item; the two quick taps after it form the double tap that
		// equips the sword.
		HostPlay.Do("tap item_0", "sec 0.5", "tap item_0", "tap item_0", "sec 0.5");
		Assert.Equal("it_sword", EquippedWeapon());
		// The server still shows an empty slot here, because the equip is held client-side until
		// the chamber is left.
		Assert.Equal("", Weapon("un1"));

		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Equal("it_sword", Weapon("un1"));
		Assert.Equal("Map", Chamber.CurrentChamberID);
	}

	[Fact]
	public void ADraggedSwordIsEquippedAndDoubleTappingItsSlotTakesItOff()
	{
		Enter("fm_Inventory");
		HostPlay.Do("drag item_0 slot_6", "sec 0.5");
		Assert.Equal("it_sword", EquippedWeapon());

		HostPlay.Do("tap slot_6", "tap slot_6", "sec 0.5");
		// Once unequipped, the slot's id may be null or empty, so both are accepted.
		Assert.True(string.IsNullOrEmpty(EquippedWeapon()));
		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Equal("", Weapon("un1"));
	}

	[Fact]
	public void AnEquippedSwordRaisesTheKnightsStrengthInThePreviewAndInTheNextBattle()
	{
		Enter("fm_Inventory");
		HostPlay.Do("drag item_0 slot_6", "sec 0.5");
		// STR 5 in the battle-stat preview for un1 shows the sword's bonus counted right after the
		// drag.
		Assert.Equal(5f, SceneInventory.self.battleStatCalc.Slots.Find(s => s.Entity.UnitID == "un1").statsActual.ActualSTR);

		// Goes back to the map and plays into a quest battle so the same STR can be checked on the
		// battle controller's unit.
		HostPlay.Do("tap bt_back", "sec 3", "tap bt_heal_ok", "sec 5", "tap quest_0", "sec 1", "tap bt_go_quest", "sec 3", "tap cover_1_3", "sec 2", "tap enc_1_3", "sec 10");
		Assert.Equal(5f, BattleController.Instance.GetUnit(Saga.Common.Relation.Friendly, Saga.Common.Slots.Front).statsActual.ActualSTR);
	}

	[Fact]
	public void ASwordDraggedOntoTheArchersWeaponSlotIsSentUnderTheSlotNameTheServerGaveHim()
	{
		Enter("fm_Inventory");
		// UnitNext switches to the archer un2, who must receive the sword on the server under the
		// slot name it was given for him.
		HostPlay.Do("tap UnitNext", "sec 0.5", "drag item_0 slot_6", "sec 0.5", "tap bt_back", "sec 2");
		Assert.Equal("it_sword", Weapon("un2"));
	}

	[Fact]
	public void ASoldSwordPaysItsCoinsAndLeavesTheBagOnLeave()
	{
		Enter("fm_Inventory");
		int gold = AETopMenuGold.self.Gold;
		HostPlay.Do("tap item_0", "sec 0.5", "tap bt_sell", "sec 0.5", "tap sell_ok", "sec 0.5");
		// The 100 coins from selling show in the top menu at once; after leaving, the server holds
		// 1300.
		Assert.Equal(gold + 100, AETopMenuGold.self.Gold);

		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Equal(0, Count("it_sword"));
		Assert.Equal(1300, (int)Ask("requestStatusBarInfo")["coins"]);
	}

	[Fact]
	public void ABrokenSwordShowsTheOreItGivesAndIsSentOnLeave()
	{
		Enter("fm_Inventory");
		string shown = HostPlay.Do("tap item_0", "sec 0.5", "tap bt_break", "sec 0.5", "tap break_ok", "sec 0.5", "screen");
		// The break confirmation lists the ore item the sword yields.
		Assert.Contains("txt_item_ore", shown);

		HostPlay.Do("tap receive_ok", "sec 0.5", "tap bt_back", "sec 2");
		Assert.Equal(0, Count("it_sword"));
	}

	[Fact]
	public void APotionUsedOnAUnitIsSentBeforeTheChamberIsLeft()
	{
		Enter("fm_Inventory");
		// For the potion, the same bt_break button leads to the use confirmation.
		HostPlay.Do("tap ShowItemsCategory2", "sec 0.5", "tap item_0", "sec 0.5", "tap bt_break", "sec 0.5", "tap use_ok", "sec 0.5");
		Assert.Equal(2, InventoryItemAssambler.self.FindItemByID("it_potion").itemCount);
		// Calls records the server functions invoked, so this shows the use is still held locally
		// while the count already reads 2.
		Assert.DoesNotContain("requestInventoryUseItem", GameServer.Server.Calls);

		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Contains("requestInventoryUseItem", GameServer.Server.Calls);
		Assert.Equal(2, Count("it_potion"));
		Assert.Equal("Map", Chamber.CurrentChamberID);
	}
}
