using System.Linq;
using Newtonsoft.Json.Linq;
using Saga.Common;
using UnityEngine;
using Xunit;

// The tutorial's last chapter, after tutorial battle 3: the name, the starting items, the heal, then the
// Blacksmith, the Temple and the Inventory through the Map's city popup and fast menu, a quest completed, the end.
// A restart inside a chamber resumes at the chamber's first step there (Chamber.EnterMap picks the chamber by step).
[Collection("Host")]
public class TutorialChamberTests
{
	/// <summary>
	/// The tutorial quest's id, also used as the prefix of two of its grid cell ids.
	/// </summary>
	const string Quest = "bde39e64-6d27-45d9-9ea7-f637fc85f36e";

	// plays the commands, then checks the step reached, its chamber, the one button it allows and the text it shows
	static void Step(TutorialStep step, string chamber, string allowed, string text, params string[] commands)
	{
		// "screen" is always the last command, so the text checked is the screen after the step's
		// commands.
		string screen = HostPlay.Do(commands.Concat(new[] { "screen" }).ToArray());
		Assert.Equal(step, TutorialManager.Instance.CurrentStep);
		Assert.Equal(chamber, Chamber.CurrentChamberID);
		// A null allowed or text skips that check, for steps whose button or text is checked
		// elsewhere or not at all.
		if (allowed != null) Assert.Equal(new[] { allowed }, HostPlay.Allowed());
		if (text != null) Assert.Contains(text, screen);
	}

	[Fact]
	public void TheLastChapterLeadsThroughTheBlacksmithTempleAndInventoryToTheEndAndResumesInEachChamber()
	{
		// a new player after the third tutorial battle: the server knows the tutorial quest's grid as it left it (its boss beaten)
		HostPlay.Start();
		HostPlay.Do("sec 15");
		// Cells 0 to 2 (n < 3) are claimed and the last one is cleared. The third id is the
		// SubQuestId tutorial battle 2 reports.
		var cells = new JArray(new[] { Quest + "_0_2_3", Quest + "_0_2_2", "385ac73e-3646-47f5-8524-89eab88db199", "0e48a69c-524c-4520-aec0-52b1e32ca24e" }
			.Select((id, n) => new JObject { { "id", id }, { "s", (int)(n < 3 ? QuestStatus.CellClaimed : QuestStatus.Cleared) } }));
		HostPlay.QuestProgress(Quest, cells);
		// The skipped-to step only counts once a restart reads it back, as a real player's saved
		// step would be.
		TutorialManager.Instance.SkipToStep(TutorialStep.State_07_001);
		HostPlay.Restart();
		Step(TutorialStep.State_07_001, "Map", null, "txt_tut_state_7_001_lb_desc", "sec 15");
		Step(TutorialStep.State_07_0031, "Map", null, null, "tap bt_tutorial_next", "sec 2");
		Assert.True(AEPopupSavePlayerName.self.pop.Visible);
		// The name popup cannot be closed by a tap outside it, so the name must be saved to go on.
		Assert.False(AEPopupSavePlayerName.self.pop.HideableByVoidClick);
		Step(TutorialStep.State_07_007, "Map", null, "txt_tut_state_7_008_lb_desc", "type input_name Bob", "tap bt_save_name", "sec 3");

		// the bag's items shown one by one, then the heal on the map
		Step(TutorialStep.State_07_008, "Map", "bt_receive_equip_ok", "Sword", "tap bt_tutorial_next", "sec 3");
		// One bt_receive_equip_ok tap, then one receive_ok tap per further item; a different set
		// of starting items changes this count.
		Step(TutorialStep.State_07_0081, "Map", "bt_temple_effect_ok", "txt_heal_done_nam", "tap bt_receive_equip_ok", "sec 2", "tap receive_ok", "sec 2", "tap receive_ok", "sec 2", "tap receive_ok", "sec 4");

		// the Blacksmith through the city popup: learn the first unlearned schematic; a restart at its popup resumes at the Blacksmith's first step
		Step(TutorialStep.State_07_009, "Map", "fm_City", "txt_tut_state_7_009_lb", "tap bt_temple_effect_ok", "sec 2");
		Step(TutorialStep.State_07_010, "Map", "Blacksmith", "txt_tut_state_7_010_lb", "tap fm_City", "sec 2");
		Step(TutorialStep.State_07_011, "Map", "bt_go", "txt_tut_state_7_011_lb", "tap Blacksmith", "sec 2");
		Step(TutorialStep.State_07_012, "Blacksmith", "bt_go_schematics", null, "tap bt_go", "sec 4");
		Step(TutorialStep.State_07_013, "Blacksmith", "schem_UL_0", "txt_tut_state_7_013_lb", "tap bt_go_schematics", "sec 2");
		Step(TutorialStep.State_07_014, "Blacksmith", "bt_learn", "txt_tut_state_7_014_lb", "tap schem_UL_0", "sec 2");
		Step(TutorialStep.State_07_015, "Blacksmith", "bt_learn_ok", null, "tap bt_learn", "sec 2");
		// The restart comes at State_07_015, inside the learn popup, yet play resumes at
		// State_07_012, the Blacksmith's first step.
		HostPlay.Restart();
		Step(TutorialStep.State_07_012, "Blacksmith", "bt_go_schematics", null, "sec 15");
		// After the restart the whole learn sequence is played again from the schematics button.
		Step(TutorialStep.State_07_016, "Blacksmith", "bt_back", "txt_tut_state_7_016_lb", "tap bt_go_schematics", "sec 2", "tap schem_UL_0", "sec 2", "tap bt_learn", "sec 2", "tap bt_learn_ok", "sec 3");

		// craft it, back to the map (its fast menu made after the restart), then the Temple
		Step(TutorialStep.State_07_017, "Blacksmith", "bt_craft", "txt_tut_state_7_017_lb", "tap bt_back", "sec 3");
		Step(TutorialStep.State_07_018, "Blacksmith", "bt_craft_ok", null, "tap bt_craft", "sec 2");
		Step(TutorialStep.State_07_0181, "Blacksmith", "bt_receive_equip_ok", "Battle axe", "tap bt_craft_ok", "sec 4");
		Step(TutorialStep.State_07_019, "Blacksmith", "bt_back", null, "tap bt_receive_equip_ok", "sec 2");
		Step(TutorialStep.State_07_020, "Map", "Temple", "txt_tut_state_7_020_lb", "tap bt_back", "sec 10");
		Step(TutorialStep.State_07_0201, "Map", "bt_go", null, "tap Temple", "sec 2");
		Step(TutorialStep.State_07_023, "Temple", "bt_buff_strong", "txt_tut_state_7_023_lb", "tap bt_go", "sec 4");
		Step(TutorialStep.State_07_0231, "Temple", "bt_confirm", null, "tap bt_buff_strong", "sec 2");
		// The restart at State_07_0231, the confirm, resumes at State_07_023, the Temple's first
		// step.
		HostPlay.Restart();
		Step(TutorialStep.State_07_023, "Temple", "bt_buff_strong", "txt_tut_state_7_023_lb", "sec 15");
		Step(TutorialStep.State_07_024, "Temple", "bt_temple_effect_ok", "txt_skl_tmpl_strong_extra_vit", "tap bt_buff_strong", "sec 2", "tap bt_confirm", "sec 6");
		Step(TutorialStep.State_07_025, "Temple", "bt_back", null, "tap bt_temple_effect_ok", "sec 2");

		// the Inventory: the first item equipped, shown over the fade
		Step(TutorialStep.State_07_026, "Map", null, "txt_tut_state_7_026_lb_desc", "tap bt_back", "sec 10");
		Step(TutorialStep.State_07_028, "Map", "fm_Inventory", "txt_tut_state_7_028_lb", "tap bt_tutorial_next", "sec 2");
		Step(TutorialStep.State_07_029, "Inventory", "item_0", "tooltip_equip_item", "tap fm_Inventory", "sec 5");
		// The restart at State_07_029 resumes at that same step, the Inventory's first one.
		HostPlay.Restart();
		Step(TutorialStep.State_07_029, "Inventory", "item_0", null, "sec 15");
		// Two taps on the item reach State_07_0291.
		Step(TutorialStep.State_07_0291, "Inventory", null, "txt_tut_state_7_030_lb", "tap item_0", "tap item_0", "sec 1");
		// No button is allowed at this step; only a tap on the fade moves it on.
		Assert.Empty(HostPlay.Allowed());
		Step(TutorialStep.State_07_030, "Inventory", "bt_back", null, "tap tutorial_fade(Clone)", "sec 1");
		Step(TutorialStep.State_07_031, "Map", null, "txt_tut_state_7_031_lb_desc", "tap bt_back", "sec 10");

		// the tutorial quest's glowing button (the Map's only quest): entered, it is complete, and leaving it ends the tutorial
		Step(TutorialStep.State_07_033, "Map", null, null, "tap bt_tutorial_next", "sec 3");
		// Single throws unless exactly one quest button is active, so this also checks that the
		// Map shows only the tutorial quest.
		Assert.True(MapQuestButton.items.Single(b => b.gameObject.activeSelf).glow_panel.gameObject.activeSelf);
		HostPlay.Do("tap quest_0", "sec 2", "tap bt_go_quest", "sec 6");
		Assert.True(SceneAdventures.self.QuestComplete);
		Step(TutorialStep.State_07_034, "Map", null, "txt_tut_state_7_034_lb_desc", "tap bt_quest_complete_ok", "sec 2", "tap bt_leave_quest", "sec 10");
		// The last tap ends the tutorial and its popup must be gone.
		Step(TutorialStep.State_Finished, "Map", null, null, "tap bt_tutorial_next", "sec 2");
		Assert.False(TutorialPopup.self.pop.Visible);
	}
}
