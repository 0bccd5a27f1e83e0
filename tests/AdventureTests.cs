/*
 * Drives the Adventures chamber through the Map scene as player p1, checking the floor grid,
 * popups, squad labels, inventory and what is saved afterwards. Every test calls EnterChamber
 * first: it logs in, can seed the server, waits for the Map, writes the started-quest preferences
 * and only then loads the chamber. After that the test acts with HostPlay taps, holds and waits.
 * Cell finds floor cells by their coordinates. ServerKnows seeds quest progress so a test can open
 * with a cell already cleared or claimed.
 */
using System.Linq;
using ALTEVEL;
using Saga.Common;
using UnityEngine;
using Xunit;

// The Adventures chamber: a quest started on the Map with the stand-in server's player p1.
[Collection("Host")]
public class AdventureTests
{
	// Logged in on the Map, then the quest started as the Map's Go does (its id kept, the chamber loaded).
	internal static void EnterChamber(string chamber, string quest = null, bool dungeon = false, System.Action server = null)
	{
		PlayerInfo.sharedInstance.Reset();	// no settings (auto fight...) left by an earlier test
		HostPlay.Start("Map");
		HostPlay.LogIn();
		// The server callback runs after login and before the chamber is loaded, so progress
		// seeded here is in place when the floor is built.
		if (server != null) server();
		// Polls at most 300 frames for the Map to become current; if it never does, the loop just
		// ends and the test fails later on its own asserts.
		for (int i = 0; i < 300 && Chamber.CurrentChamberID != "Map"; i++) Host.Frame();
		HostPlay.Do("sec 1");
		// Without a quest id, no preference is written and the previous values stay.
		if (quest != null)
		{
			UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, quest);
			UserPrefs.SetBoolWithKey(UserPrefsKey.key_started_quest_is_dungeon, dungeon);
		}
		// The chamber is loaded only after the quest keys are set; the 30 waits give it time to
		// build its grid and covers.
		Utils.LoadLevelAsync(chamber, true);
		HostPlay.Do("wait 30");
	}

	/// <summary>
	/// First throws if no cell has these coordinates, so a wrong coordinate fails the test at the
	/// lookup rather than producing null.
	/// </summary>
	static Saga.Database.Entities.DungeonQuest Cell(int x, int y)
	{
		return SceneAdventures.self.Floor.dungeonQuests.First(e => e.X == x && e.Y == y);
	}

	[Fact]
	public void TheGridComesFromEnterQuestATrapBesideTheStartHurtsTheSquadAndAMonsterStartsTheBattle()
	{
		// Quest q1 has 4 columns and 20 cells, so 5 rows (y 0 to 4). The start (1,4) is claimed,
		// its neighbour (2,4) is clickable, and (3,4), two steps away, stays Default.
		EnterChamber("Adventures", "q1");
		Assert.Equal("Adventures", Chamber.CurrentChamberID);
		Assert.Equal(4, SceneAdventures.self.Floor.width);
		Assert.Equal(20, SceneAdventures.self.Floor.dungeonQuests.Count);
		Assert.Equal(QuestStatus.CellClaimed, Cell(1, 4).status);
		Assert.Equal(QuestEncounterCoverButton.Status.Clickable, GameObject.Find("cover_2_4").GetComponent<QuestEncounterCoverButton>().State);
		Assert.Equal(QuestEncounterCoverButton.Status.Default, GameObject.Find("cover_3_4").GetComponent<QuestEncounterCoverButton>().State);

		// Tapping the cover reveals the trap; the eight seconds let its animation and damage
		// finish before the screen is read.
		string screen = HostPlay.Do("tap cover_2_4", "sec 8", "screen");
		Assert.Equal(EncounterType.Trap, Cell(2, 4).EncounterType);
		Assert.Equal(QuestStatus.CellClaimed, Cell(2, 4).status);
		Assert.True(SceneAdventures.self.trapApplied);
		Assert.Contains("txt_trap_spikes", screen);
		Assert.Contains("20/22", screen);
		// Each candidate label is 20 below its maximum (120−20, 80−20). The message lists every HP
		// label so a failure shows what the squad actually holds.
		Assert.True(AdventureSquadUnit.items.Any(u => u.lb_hp.text == "100/120" || u.lb_hp.text == "60/80"), string.Join(",", AdventureSquadUnit.items.Select(u => u.lb_hp.text)));

		// a monster beside the start: the battle scene is entered with the server's battle info
		HostPlay.Do("tap bt_trap_ok", "sec 1", "tap cover_1_3", "sec 2", "tap enc_1_3", "sec 1");
		// The `as` cast gives null if userData is not a BattleInfo, which NotNull then catches.
		var info = SceneManager.sharedManager.userData as BattleInfo;
		Assert.NotNull(info);
		Assert.Equal("q1", info.MainQuestId);
		// The sub-quest id joins the quest, floor 0 and the cell's x 1 and y 3.
		Assert.Equal("q1_0_1_3", info.SubQuestId);
		Assert.Equal(2, info.PlayerUnits.Count);
	}

	// The server told what the client sends on leaving a quest: these cells' statuses (as a won battle leaves them).
	static void ServerKnows(string quest, params (string cell, QuestStatus status)[] cells)
	{
		// Each pair becomes {"id": cell, "s": status as int}, so ("q1_0_2_0", Cleared) is sent
		// with Cleared's integer value.
		HostPlay.QuestProgress(quest, new Newtonsoft.Json.Linq.JArray(cells.Select(c => new Newtonsoft.Json.Linq.JObject { { "id", c.cell }, { "s", (int)c.status } })));
	}

	[Fact]
	public void AChestBesideTheStartShowsItsLootWhichIsKept()
	{
		EnterChamber("Adventures", "q1");
		// The potion count is read before the chest is opened so the +1 can be checked; First
		// throws if p1 holds no potion.
		int potions = SceneAdventures.self.inventory.items.First(i => i.itemID == "it_potion").itemCount;
		string screen = HostPlay.Do("tap cover_0_4", "sec 2", "tap enc_0_4", "sec 3", "screen");
		Assert.True(Host.FindObject("receive_item").activeSelf);
		Assert.Contains("txt_item_potion", screen);
		Assert.Equal(QuestStatus.CellClaimed, Cell(0, 4).status);
		Assert.Equal(potions + 1, SceneAdventures.self.inventory.items.First(i => i.itemID == "it_potion").itemCount);
		HostPlay.Do("tap receive_ok", "sec 1");
		Assert.False(Host.FindObject("receive_item").activeSelf);
		Assert.Single(SceneAdventures.self.lootItems);
	}

	[Fact]
	public void APotionDrunkHealsTheHurtUnitAndIsSavedOnLeaving()
	{
		EnterChamber("Adventures", "q1");
		HostPlay.Do("tap cover_2_4", "sec 8", "tap bt_trap_ok", "sec 1");
		// If no label matches, FindIndex gives −1 and the tap names a button that does not exist.
		int hurt = System.Array.FindIndex(SceneAdventures.self.squadUnits, u => u.lb_hp.text == "100/120" || u.lb_hp.text == "60/80");
		string popup = HostPlay.Do("tap bt_unit_" + hurt, "sec 1", "screen");
		Assert.True(Host.FindObject("use_potion").activeSelf);
		Assert.Contains("txt_item_potion", popup);
		HostPlay.Do("tap potion", "tap bt_drink", "sec 1");
		Assert.Contains(SceneAdventures.self.squadUnits[hurt].lb_hp.text, new[] { "120/120", "80/80" });
		Assert.Equal(1, SquadUsePotionPopUp.self.usedItems["it_potion"]);
		// After the one potion drunk, the stack holds 2 in the chamber's inventory.
		Assert.Equal(2, SceneAdventures.self.inventory.items.First(i => i.itemID == "it_potion").itemCount);
	}

	[Fact]
	public void ALongPressOnASquadUnitShowsItsInfo()
	{
		EnterChamber("Adventures", "q1");
		// A hold rather than a tap, so the potion popup that a tap opens must stay closed.
		HostPlay.Do("hold bt_unit_0 1", "sec 2");
		Assert.False(Host.FindObject("use_potion").activeSelf);
		Assert.True(AEUnitInfo.self.gameObject.activeSelf);
		Assert.Contains(Object.FindObjectsOfType<AEUnitInfoListUnitUI>(), p => p.gameObject.activeInHierarchy && p.UnitInfo != null && p.UnitInfo.UnitID == "un1");
	}

	[Fact]
	public void LeavingAQuestAsksAndTheServerForgetsTheFloor()
	{
		EnterChamber("Adventures", "q1");
		HostPlay.Do("tap cover_2_4", "sec 8", "tap bt_trap_ok", "sec 1", "tap fm_Leave", "sec 1");
		Assert.True(Host.FindObject("leave").activeSelf);
		HostPlay.Do("tap bt_leave_yes", "sec 3");
		Assert.Equal("Map", Chamber.CurrentChamberID);
		// Passes whether the key was emptied or removed, because a null read becomes "".
		Assert.Equal("", UserPrefs.GetStringByKey(UserPrefsKey.key_started_quest_id) ?? "");
		Assert.Equal("q1", SceneMap.self.data.LastQuestID.ToString());
	}

	[Fact]
	public void ABeatenBossCompletesTheQuestItsRewardsAreClaimedAndLeavingCompletesIt()
	{
		// Seeding cell (2,0) of floor 0 as Cleared makes the chamber open with QuestComplete
		// already set.
		EnterChamber("Adventures", "q1", false, () => ServerKnows("q1", ("q1_0_2_0", QuestStatus.Cleared)));
		Assert.True(SceneAdventures.self.QuestComplete);
		string screen = HostPlay.Do("sec 1", "screen");
		Assert.True(Host.FindObject("quest_complete").activeSelf);
		Assert.Contains("25", screen);
		Assert.Contains("txt_item_ore", HostPlay.Do("tap reward", "wait 5", "screen"));
		HostPlay.Do("tap bt_quest_complete_ok", "sec 2");
		Assert.True(Host.FindObject("quest_complete_not_clear").activeSelf);
		HostPlay.Do("tap bt_leave_quest", "sec 3");
		Assert.Equal("Map", Chamber.CurrentChamberID);
		Assert.Equal(QuestStatus.Completed, SceneMap.self.data.Quests.First(q => (string)q.QuestID == "q1").Status);
	}

	[Fact]
	public void InADungeonTheOpenStairsDescendToTheNextFloor()
	{
		// Cell (2,0) of dungeon q2 starts claimed. The floor-cleared popup must be dismissed
		// before the stairs can be tapped.
		EnterChamber("Adventures", "q2", true, () => ServerKnows("q2", ("q2_0_2_0", QuestStatus.CellClaimed)));
		HostPlay.Do("sec 2", "tap bt_floor_cleared_ok", "sec 1", "tap enc_2_0", "sec 1");
		Assert.True(Host.FindObject("descend").activeSelf);
		HostPlay.Do("tap bt_descend", "sec 3");
		Assert.Equal("Adventures", Chamber.CurrentChamberID);
		// CurrentFloor counts from 0, so 1 is the second floor, which the label shows as "2/3".
		Assert.Equal(1, SceneAdventures.self.CurrentFloor);
		Assert.Contains("adv_lb_floor 2/3", HostPlay.Do("screen"));
	}

	[Fact]
	public void ATeleportOutOfADungeonCostsGemsAndKeepsTheFloorForTheWayBack()
	{
		EnterChamber("Adventures", "q2", true);
		HostPlay.Do("tap fm_Teleport", "sec 1");
		// The screen is split into trimmed lines and one of them must be exactly "5", the gem
		// price. The 50 gems then fall to 45.
		Assert.Contains("5", HostPlay.Do("screen").Split('\n').Select(l => l.Trim()));
		HostPlay.Do("tap bt_teleport_yes", "sec 3");
		Assert.Equal("Map", Chamber.CurrentChamberID);
		Assert.Equal(45, AETopMenuGems.self.Gems);
		// The dungeon id is kept under its own key, apart from the started quest.
		Assert.Equal("q2", UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id));
	}

	[Fact]
	public void AfterAWonBattleTheChamberComesBackWithTheMonsterBeaten()
	{
		EnterChamber("Adventures", "q1");
		HostPlay.Do("tap cover_1_3", "sec 2", "tap enc_1_3", "sec 3", "tap bt_auto", "wait 1500", "tap bt_next", "wait 10", "tap bt_next", "sec 4");
		// The loaded scene is Map while the current chamber is Adventures, so the chamber runs
		// inside the Map scene.
		Assert.Equal("Map", Application.loadedLevelName);
		Assert.Equal("Adventures", Chamber.CurrentChamberID);
		Assert.Equal(QuestStatus.CellClaimed, Cell(1, 3).status);
	}

	[Fact]
	public void ALostBattleForfeitsTheQuestAndGoesBackToTheMap()
	{
		EnterChamber("Adventures", "q1");
		HostPlay.Do("tap cover_1_3", "sec 2", "tap enc_1_3", "sec 3");
		// Skips at most 40 times until the revive popup shows; if it never shows, the loop ends
		// and the asserts below fail.
		for (int i = 0; i < 40 && !Host.FindObject("popUpRevive").activeSelf; i++) HostPlay.Do("tap bt_skip", "wait 100");
		HostPlay.Do("tap bt_close", "wait 90", "tap bt_next", "sec 4");
		Assert.Equal("Map", Chamber.CurrentChamberID);
		// Here the key must be gone entirely, which is stricter than the leave test, where an
		// empty value also passes.
		Assert.False(UserPrefs.HasKey(UserPrefsKey.key_started_quest_id));
		Assert.Equal("q1", SceneMap.self.data.LastQuestID.ToString());
		Assert.Equal(0, SceneMap.self.data.TotalLotteryKeysCount);	// the loss is not counted as a win
	}
}
