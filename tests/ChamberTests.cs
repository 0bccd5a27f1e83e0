/*
 * Drives the city chambers through the same taps a player makes. ChamberPlay.Enter reaches each
 * chamber from the Map, and HostPlay.Do taps, drags, waits and reads the screen text. Each case
 * checks what the chamber shows and, after leaving with bt_back, what the server keeps, read back
 * through Units, Unit and ChamberPlay.Player. Gem checks start from a balance of 50, so 45 after
 * hiring, 42 after training and 35 after the temple mean costs of 5, 8 and 15.
 */
using System.Linq;
using Xunit;

[Collection("Host")]
public class ChamberTests
{
	// the player's units as the server keeps them
	static Newtonsoft.Json.Linq.JArray Units() { return (Newtonsoft.Json.Linq.JArray)InventoryTests.Ask("requestUnitInfoList")["units"]; }

	/// <summary>
	/// First throws when no unit has that uid, so a missing unit fails the case at this call.
	/// </summary>
	static Newtonsoft.Json.Linq.JToken Unit(string uid) { return Units().First(u => (string)u["uid"] == uid); }

	[Fact]
	public void MercenariesHireAUnitForGemsWithTheReceivedAnimationAndSaveItOnLeave()
	{
		string shown = ChamberPlay.Enter("ShopUnits");
		Assert.Contains("txt_unit_dwarf", shown);
		// The hire timer reads 01:00:00 on entry and 00:59:58 two seconds later, so the countdown
		// is running.
		Assert.Contains("01<#ffc000>:</color>00<#ffc000>:</color>00", shown);
		Assert.Contains("00<#ffc000>:</color>59<#ffc000>:</color>58", HostPlay.Do("sec 2", "screen"));
		// Hiring takes two taps: bt_hire asks and bt_hire_yes confirms.
		HostPlay.Do("tap bt_hire", "wait 10", "tap bt_hire_yes", "wait 10");
		Assert.Equal(45, AETopMenuGems.self.Gems);
		Assert.Contains("txt_unit_dwarf", HostPlay.Do("screen"));
		HostPlay.Do("tap receive_unit_anim(Clone)", "wait 10");
		Assert.True(AEPopup.GetPopUpByID("received_unit").Visible);
		// The hired unit reaches the server only on leave, so Units is read after bt_back.
		HostPlay.Do("tap received_unit_void", "wait 10", "tap bt_back", "sec 2");
		Assert.Contains(Units(), u => (string)u["cid"] == "ch_dwarf");
	}

	[Fact]
	public void TavernSwapsARosterUnitIntoTheSquadByDragSortsTheRosterAndSavesThePartyOnLeave()
	{
		Assert.Contains("txt_party_sort_level_hl", ChamberPlay.Enter("Tavern"));
		HostPlay.Do("tap squad2", "wait 5");
		Assert.Contains("txt_unit_archer", HostPlay.Do("screen"));
		// Dragging the first roster unit onto squad slot 2 puts the priest there in place of the
		// archer.
		HostPlay.Do("drag roster1 squad2", "wait 5", "tap squad2", "wait 5");
		Assert.Contains("txt_unit_priest", HostPlay.Do("screen"));
		// Tapping sort flips the level-order label from hl to lh.
		Assert.Contains("txt_party_sort_level_lh", HostPlay.Do("tap bt_sort", "wait 5", "screen"));
		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Equal("Map", Chamber.CurrentChamberID);
		// After leaving, the archer un2 is out of the squad and un3 is at BackLeft.
		Assert.Equal("None", (string)Unit("un2")["slot"]);
		Assert.Equal(Saga.Common.Slots.BackLeft, System.Enum.Parse<Saga.Common.Slots>((string)Unit("un3")["slot"]));
	}

	[Fact]
	public void TavernOfAPlayerWithOneSquadUnitOpensAndShowsIt()
	{
		ChamberPlay.Enter("Tavern", "p2"); // the stand-in's player p2: the orc alone in its squad
		Assert.Contains("txt_unit_orc", HostPlay.Do("tap squad1", "wait 5", "screen"));
	}

	[Fact]
	public void ARosterUnitDroppedOntoAnEmptySquadSlotLeavesTheRosterAndIsSavedInAFreeSlot()
	{
		// The server call runs after login and before Enter waits for the Map, so the Tavern opens
		// with the knight alone at Front.
		ChamberPlay.Enter("Tavern", "p1", () => GameServer.Server.Run("requestUnityV1", "{\"input\":{\"mode\":[{\"val\":21}],\"pid\":\"p1\",\"uslots\":[{\"uid\":\"un1\",\"slot\":\"Front\"}]}}"));	// the knight alone in the squad
		UnitInfo dropped = UnityEngine.GameObject.Find("roster1").GetComponent<TavernUnitUI>().unit;
		HostPlay.Do("drag roster1 squad2", "wait 5");
		// The dropped unit no longer appears among the roster entries.
		Assert.DoesNotContain(TavernUnitUI.items, u => !u.squadMember && u.unit == dropped);
		HostPlay.Do("tap bt_back", "sec 2");
		// With Front taken by the knight, the dropped unit is saved at FrontLeft.
		Assert.Equal("FrontLeft", (string)Unit(dropped.UnitID)["slot"]);
	}

	[Fact]
	public void TheUnitInfoOfARosterUnitWithoutItemsShowsNoneOfTheSquadUnitsShownBefore()
	{
		ChamberPlay.Enter("Tavern", "p1", () => GameServer.Server.Run("requestUnityV1", "{\"input\":{\"mode\":[{\"val\":27}],\"pid\":\"p1\",\"equipedItems\":[{\"uslot\":\"Front\",\"eslot\":\"Sixth\",\"itemID\":\"it_sword\"}]}}"));	// the knight holds the sword
		// The squad knight's info page is opened first, so any item icon carried over would show
		// on the roster unit's page opened afterwards.
		HostPlay.Do("tap squad1", "wait 5", "tap bt_unit_info", "sec 2", "tap bt_back", "sec 2", "tap roster1", "wait 5", "tap bt_unit_info", "sec 2");
		AEUnitInfoListUnitUI page = UnityEngine.Object.FindObjectsOfType<AEUnitInfoListUnitUI>().Single(p => p.gameObject.activeInHierarchy);
		Assert.Empty(page.UnitInfo.EquippedItems);
		Assert.DoesNotContain(page.GetComponentsInChildren<AEUnitInfoListSlotUI>(), s => s.icon.enabled);
	}

	[Fact]
	public void TrainingLevelsAUnitUpForGemsAndSavesLevelAndGemsOnLeave()
	{
		Assert.Contains("txt_unit_knight", ChamberPlay.Enter("Training"));
		HostPlay.Do("tap bt_upgrade", "wait 10");
		Assert.Equal("8", SceneTraining.self.lb_lvlup_cost.text); // the archer (tier One, level 1) to level 2: the knight is at the player's level 2
		HostPlay.Do("tap bt_levelup_yes", "sec 3");
		// 50 − 8 = 42.
		Assert.Equal(42, AETopMenuGems.self.Gems);
		HostPlay.Do("tap bt_back", "sec 2");
		// Both the spent gems and the new level reach the server only after leaving.
		Assert.Equal(42, (int)ChamberPlay.Player()["gems"]);
		Assert.Equal(2, (int)Unit("un2")["lvl"]);
	}

	[Fact]
	public void TrainingDeclinedThenConfirmedLevelsTheUnitUpOnce()
	{
		ChamberPlay.Enter("Training");
		HostPlay.Do("tap bt_upgrade", "wait 10", "tap bt_levelup_no", "wait 10", "tap bt_upgrade", "wait 10", "tap bt_levelup_yes", "sec 3");
		// Declining leaves the unit at level 1, so the one confirmation raises it to 2 and no
		// further.
		Assert.Equal(2, SceneTraining.currentSelectedSlot.unit.Level);
	}

	[Fact]
	public void TempleResurrectsAndBuffsTheSquadForConfirmedGemsAndSavesTheEffectsOnLeave()
	{
		Assert.Contains("15", ChamberPlay.Enter("Temple"));
		HostPlay.Do("tap bt_resurrect", "sec 3");
		Assert.Contains("txt_skl_tmpl_exp_popup_nam", HostPlay.Do("screen"));
		HostPlay.Do("tap bt_heal_ok", "wait 10", "tap bt_buff_strong", "wait 10", "tap bt_confirm", "sec 3");
		Assert.Contains("txt_skl_tmpl_strong_", HostPlay.Do("screen"));
		HostPlay.Do("tap bt_heal_ok", "sec 1");
		// 50 − 15 = 35 gems after the resurrect and the strong buff.
		Assert.Equal(35, AETopMenuGems.self.Gems);
		HostPlay.Do("tap bt_back", "sec 2");
		Assert.Equal(35, (int)ChamberPlay.Player()["gems"]);
		// Mode 4 asks the server for the party, whose answer must carry the strong buff's effect
		// name.
		string party = GameServer.Server.Run("requestUnityV1", "{\"input\":{\"mode\":[{\"val\":4}],\"pid\":\"p1\"}}");
		Assert.Contains("txt_skl_tmpl_strong_", party);
	}
}
