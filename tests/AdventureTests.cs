using System.Linq;
using ALTEVEL;
using Saga.Common;
using UnityEngine;
using Xunit;

// The Adventures chamber (issue 16): a quest started on the Map with the stand-in server's player p1.
[Collection("Host")]
public class AdventureTests
{
	// Logged in on the Map, then the quest started as the Map's Go does (its id kept, the chamber loaded).
	internal static void EnterChamber(string chamber, string quest = null, bool dungeon = false)
	{
		if (TweenEngine.Instance != null) Object.DestroyImmediate(TweenEngine.Instance.gameObject);
		HostPlay.Start("Map");
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
		PlayerInfo.sharedInstance.playerId = "p1";
		PlayerInfo.sharedInstance.userId = "u1";
		TutorialManager.Instance.SkipToStep(TutorialStep.State_Finished);
		for (int i = 0; i < 300 && Chamber.CurrentChamberID != "Map"; i++) Host.Frame();
		HostPlay.Do("sec 1");
		if (quest != null)
		{
			UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, quest);
			UserPrefs.SetBoolWithKey(UserPrefsKey.key_started_quest_is_dungeon, dungeon);
		}
		Utils.LoadLevelAsync(chamber, true);
		HostPlay.Do("wait 30");
	}

	static Saga.Database.Entities.DungeonQuest Cell(int x, int y)
	{
		return SceneAdventures.self.Floor.dungeonQuests.First(e => e.X == x && e.Y == y);
	}

	[Fact]
	public void TheGridComesFromEnterQuestATrapBesideTheStartHurtsTheSquadAndAMonsterStartsTheBattle()
	{
		EnterChamber("Adventures", "q1");
		Assert.Equal("Adventures", Chamber.CurrentChamberID);
		Assert.Equal(4, SceneAdventures.self.Floor.width);
		Assert.Equal(20, SceneAdventures.self.Floor.dungeonQuests.Count);
		Assert.Equal(QuestStatus.CellClaimed, Cell(1, 4).status);
		Assert.Equal(QuestEncounterCoverButton.Status.Clickable, GameObject.Find("cover_2_4").GetComponent<QuestEncounterCoverButton>().State);
		Assert.Equal(QuestEncounterCoverButton.Status.Default, GameObject.Find("cover_3_4").GetComponent<QuestEncounterCoverButton>().State);

		string screen = HostPlay.Do("tap cover_2_4", "sec 8", "screen");
		Assert.Equal(EncounterType.Trap, Cell(2, 4).EncounterType);
		Assert.Equal(QuestStatus.CellClaimed, Cell(2, 4).status);
		Assert.True(SceneAdventures.self.trapApplied);
		Assert.Contains("txt_trap_spikes", screen);
		Assert.Contains("20/22", screen);
		Assert.True(AdventureSquadUnit.items.Any(u => u.lb_hp.text == "100/120" || u.lb_hp.text == "60/80"), string.Join(",", AdventureSquadUnit.items.Select(u => u.lb_hp.text)));

		// a monster beside the start: the battle scene is entered with the server's battle info
		HostPlay.Do("tap bt_trap_ok", "sec 1", "tap cover_1_3", "sec 2", "tap enc_1_3", "sec 1");
		var info = SceneManager.sharedManager.userData as BattleInfo;
		Assert.NotNull(info);
		Assert.Equal("q1", info.MainQuestId);
		Assert.Equal("q1_0_1_3", info.SubQuestId);
		Assert.Equal(2, info.PlayerUnits.Count);
	}
}
