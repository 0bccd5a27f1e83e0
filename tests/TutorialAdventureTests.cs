using System.Linq;
using Newtonsoft.Json.Linq;
using Saga.Common;
using UnityEngine;
using Xunit;

// The tutorial's Adventures chapters: a new player's tutorial quest on the Map, its grid played step by step
// to the second tutorial battle; after it, the squad's potion and the boss that starts the third one.
[Collection("Host")]
public class TutorialAdventureTests
{
	/// <summary>
	/// The tutorial quest's id; the cell ids below are built from it.
	/// </summary>
	const string Quest = "bde39e64-6d27-45d9-9ea7-f637fc85f36e";

	// A new player past the first battle, started again at the step (as a second run of the example).
	static void NewPlayerRestartedAt(TutorialStep step)
	{
		// The step is stored first, so the restart resumes there.
		TutorialManager.Instance.SkipToStep(step);
		HostPlay.Restart();
	}

	[Fact]
	public void TheTutorialQuestLeadsThroughItsGridToTheSecondTutorialBattle()
	{
		HostPlay.Start();
		HostPlay.Do("sec 15");
		NewPlayerRestartedAt(TutorialStep.State_03_007);
		HostPlay.Do("sec 15");
		// Only the tutorial quest's button is active on the Map.
		Assert.Equal(Quest, MapQuestButton.items.Single(b => b.gameObject.activeSelf).Quest.QuestID.ToString());
		HostPlay.Do("tap quest_0", "sec 2", "tap bt_go_quest", "sec 6");
		Assert.Equal(Quest, SceneAdventures.self.QuestID);

		// the first cover, the stamina it costs (the fade over the screen), then the chest under it and its potion
		Assert.Contains("tooltip_stamina_use", HostPlay.Do("tap cover_2_3", "sec 3", "screen"));
		// The fade has to be tapped away before the chest can be tapped.
		Assert.Contains("tooltip_chest", HostPlay.Do("tap tutorial_fade(Clone)", "sec 2", "screen"));
		// Allowed lists what the tutorial lets the player tap; everything else is blocked.
		Assert.Equal(new[] { "enc_2_3" }, HostPlay.Allowed());
		Assert.Contains("txt_item_potion_medium", HostPlay.Do("tap enc_2_3", "sec 4", "screen"));
		HostPlay.Do("tap receive_ok", "sec 2");
		Assert.Equal(TutorialStep.State_03_013, TutorialManager.Instance.CurrentStep);
		Assert.Equal(new[] { "cover_2_2" }, HostPlay.Allowed());
		HostPlay.Do("tap cover_2_2", "sec 2");
		Assert.Equal(new[] { "cover_2_1" }, HostPlay.Allowed());

		// the monster is tapped once its skull has opened: the second tutorial battle
		Assert.Contains("tooltip_monster", HostPlay.Do("tap cover_2_1", "wait", "screen"));
		// Nothing can be tapped while the skull opens; two seconds later the monster can.
		Assert.Empty(HostPlay.Allowed());
		HostPlay.Do("sec 2");
		Assert.Equal(new[] { "enc_2_1" }, HostPlay.Allowed());
		HostPlay.Do("tap enc_2_1", "sec 5");
		Assert.Equal("scene_pve", Application.loadedLevelName);
		// The second tutorial battle's sub quest; the next test marks the same id claimed.
		Assert.Equal("385ac73e-3646-47f5-8524-89eab88db199", BattleController.Instance.battle.SubQuestId);
		Assert.Equal(TutorialStep.State_04_001, TutorialManager.Instance.CurrentStep);
	}

	[Fact]
	public void AfterTheSecondBattleASquadPotionThenTheBossStartsTheThirdTutorialBattle()
	{
		// the server knows the grid as the second battle left it (the chest's potion taken, the monster beaten)
		HostPlay.Start();
		HostPlay.Do("sec 15");
		// Two cover cells and the second battle's cell, all claimed, as that battle left them.
		var cells = new JArray(new[] { Quest + "_0_2_3", Quest + "_0_2_2", "385ac73e-3646-47f5-8524-89eab88db199" }.Select(id => new JObject { { "id", id }, { "s", (int)QuestStatus.CellClaimed } }));
		var loot = new JArray(new JObject { { "iid", "it_potion_medium" }, { "cnt", 1 } });
		HostPlay.QuestProgress(Quest, cells, loot);
		// Remembering the started quest is what puts the restart back inside the quest.
		UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, Quest);

		// a restart in the potion's steps resumes at the chapter's start, in the quest
		NewPlayerRestartedAt(TutorialStep.State_05_004);
		// Though restarted at 5_004, the tutorial resumes at the chapter's first step, 5_001.
		Assert.Contains("txt_tut_state_5_001_lb_desc", HostPlay.Do("sec 15", "screen"));
		Assert.Equal("Adventures", Chamber.CurrentChamberID);
		Assert.Contains("txt_tut_state_5_002_lb", HostPlay.Do("tap bt_tutorial_next", "sec 2", "screen"));
		Assert.Equal(new[] { "bt_unit_1" }, HostPlay.Allowed());

		// of the bag's potions (the healing one, the potion of life, the chest's) only the one healing a share of the unit's health is allowed, then Drink
		HostPlay.Do("tap bt_unit_1", "sec 2");
		Assert.Equal(new[] { "potion_2" }, HostPlay.Allowed());
		Assert.Contains("txt_tut_state_5_005_lb", HostPlay.Do("tap potion_2", "sec 2", "screen"));
		Assert.Equal(new[] { "bt_drink" }, HostPlay.Allowed());
		Assert.Contains("txt_tut_state_5_007_lb_desc", HostPlay.Do("tap bt_drink", "sec 2", "screen"));
		// One of the chest's medium potions was drunk.
		Assert.Equal(1, SquadUsePotionPopUp.self.usedItems["it_potion_medium"]);

		// the cover beyond the beaten monster, then the boss under it: the third tutorial battle
		HostPlay.Do("tap bt_tutorial_next", "sec 2");
		Assert.Equal(new[] { "cover_2_0" }, HostPlay.Allowed());
		Assert.Contains("tooltip_monster_boss", HostPlay.Do("tap cover_2_0", "sec 3", "screen"));
		Assert.Equal(new[] { "enc_2_0" }, HostPlay.Allowed());
		HostPlay.Do("tap enc_2_0", "sec 5");
		Assert.Equal("0e48a69c-524c-4520-aec0-52b1e32ca24e", BattleController.Instance.battle.SubQuestId);
		Assert.Equal(TutorialStep.State_06_003, TutorialManager.Instance.CurrentStep);
	}
}
