using System.Linq;
using UnityEngine;
using Xunit;

// The first-play tutorial: a new player boots into the first tutorial battle; the state after the first battle
// (its last step moves to State_03_001) is kept in the player's prefs and read on the next start.
[Collection("Host")]
public class TutorialTests
{
	/// <summary>
	/// The step is only skipped to here; callers restart so it is read back from the prefs.
	/// </summary>
	static void NewPlayerAfterTheFirstBattle()
	{
		HostPlay.Start();
		HostPlay.Do("sec 15");
		TutorialManager.Instance.SkipToStep(TutorialStep.State_03_001);
	}

	[Fact]
	public void TutorialLeadsThroughTheMapStepsAndResumesAfterARestart()
	{
		NewPlayerAfterTheFirstBattle();
		HostPlay.Restart();
		// After the restart play resumes at State_03_001, the step the first battle's end moves
		// to.
		Assert.Contains("txt_tut_state_3_001_lb_desc", HostPlay.Do("sec 15", "screen"));

		// level-up and rank-up animations, then the next popup, then the adventure quest alone is allowed
		Assert.Contains("txt_tut_state_3_004_lb_desc", HostPlay.Do("tap bt_tutorial_next", "sec 2", "tap level_up_anim(Clone)", "sec 4", "screen"));
		string quests = HostPlay.Do("tap bt_tutorial_next", "sec 2", "tap fm_City", "sec 1", "screen");
		Assert.Contains("txt_tut_state_3_007_lb_desc", quests);
		Assert.Equal(TutorialStep.State_03_007, TutorialManager.Instance.CurrentStep);
		// Only quest_0 is allowed, so the fm_City tap above must not open the city popup, unlike
		// with the tutorial off.
		Assert.Equal(new[] { "quest_0" }, HostPlay.Allowed());
		Assert.False(AEPopup.GetPopUpByID("city_popup").Visible);

		// the quest's popup: only Explore, glowing; its close button is off
		HostPlay.Do("tap quest_0", "sec 2");
		Assert.Equal(TutorialStep.State_03_008, TutorialManager.Instance.CurrentStep);
		Assert.True(MapQuestInfoPopUp.self.pop.Visible);
		Assert.False(MapButton.FindByAction(MapButton.Action.CloseQuestInfo).Active);
		// The quest popup cannot be closed, neither by its close button nor by a tap outside, so
		// Explore is the only way on.
		Assert.False(MapQuestInfoPopUp.self.pop.HideableByVoidClick);
		Assert.True(MapButton.FindByAction(MapButton.Action.GoQuest).glow.gameObject.activeSelf);

		// a restart in the quest's popup resumes at the step that opens it
		HostPlay.Restart();
		Assert.Contains("txt_tut_state_3_007_lb_desc", HostPlay.Do("sec 15", "screen"));
		Assert.Equal(TutorialStep.State_03_007, TutorialManager.Instance.CurrentStep);
		HostPlay.Do("tap quest_0", "sec 2", "tap bt_go_quest", "sec 6");
		Assert.Equal(TutorialStep.State_03_009, TutorialManager.Instance.CurrentStep);
		Assert.Equal("Adventures", Chamber.CurrentChamberID);
		Assert.Equal(new[] { "cover_2_3" }, HostPlay.Allowed());
	}

	[Fact]
	public void ConsoleTutorialOffSkipsItForGood()
	{
		NewPlayerAfterTheFirstBattle();
		// The off switch must outlast the restart: the step reads State_Finished and no txt_tut_
		// text is shown.
		HostPlay.Do("console tutorial off");
		HostPlay.Restart();
		string map = HostPlay.Do("sec 15", "screen");
		Assert.Equal(TutorialStep.State_Finished, TutorialManager.Instance.CurrentStep);
		Assert.DoesNotContain("txt_tut_", map);
		HostPlay.Do("tap fm_City", "sec 1");
		// With the tutorial off, fm_City opens the city popup it kept shut at State_03_007.
		Assert.True(AEPopup.GetPopUpByID("city_popup").Visible);
	}

	[Fact]
	public void NewPlayersFirstStartPlaysTheScriptedTutorialBattleToTheMap()
	{
		// registered at the boot, then the first tutorial battle with its quest; its messages start on the first player turn
		HostPlay.Start();
		Assert.Contains("txt_tut_state_01_001", HostPlay.Do("sec 15", "screen"));
		Assert.Equal("scene_pve", Application.loadedLevelName);
		// The first battle's quest, not the one tutorial battle 2 reports.
		Assert.Equal("334006cd-e478-4ce0-9a0a-c12212ab1bb5", BattleController.Instance.battle.SubQuestId);
		Assert.Contains("txt_tut_state_01_002", HostPlay.Do("tap bt_tutorial_ok", "sec 2", "screen"));
		HostPlay.Do("tap bt_tutorial_ok", "sec 2", "tap bt_tutorial_ok", "sec 5");
		Assert.Equal(TutorialStep.State_02_001, TutorialManager.Instance.CurrentStep);

		// the scripted tutorial holds the player's turn: the panel's buttons are off, the hint tutorial keeps quiet
		var tutorial = Object.FindObjectsOfType<ScriptedBattleTutorial>().Single(t => t.enabled);
		Assert.False(tutorial.buttonInventory.interactable);
		// The hint tutorial's player-turn flag is set, which keeps it quiet.
		Assert.True(tutorial.GetComponent<BattleTutorial>().getValue("tutorial_player_turn"));

		// the forced unit, then the forced target (the back skeleton takes no touch): the squire's strike kills the front wolf,
		// and the turn that the cast ended comes back with the next message
		BattleSlotBase wolf = TutorialBattleTests.Slot("Hero-Hostile-Front"), skeleton = TutorialBattleTests.Slot("Hero-Hostile-LeftEnd"), priest = TutorialBattleTests.Slot("Hero-Allies-TopRight");
		// The skeleton is tapped before the wolf; that tap must do nothing, so the skeleton is
		// still at 20 after the strike.
		string next = HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-LeftEnd", "sec 2", "tap Hero-Hostile-Front", "sec 10", "screen");
		Assert.Equal(20f, skeleton.ActiveHealth);
		Assert.False(wolf.Alive);
		Assert.Contains("txt_tut_state_02_002", next);

		// the priest dragged from the front right place to the back left one
		HostPlay.Do("tap bt_tutorial_ok", "sec 2", "tap bt_tutorial_ok", "sec 3", "drag Hero-Allies-TopRight Hero-Allies-LeftEnd", "sec 3");
		// The same drop object gave TopRight for the hunter in tutorial battle 2; here the priest
		// must end at BottomLeft.
		Assert.Equal(Saga.Common.Slots.BottomLeft, priest.Slot);
		Assert.Equal(TutorialStep.State_02_005, TutorialManager.Instance.CurrentStep);

		// the priest heals the squire, the hunter strikes the back skeleton, any unit the last wolf: its turn's end wins the battle
		HostPlay.Do("tap Hero-Allies-TopRight", "tap Hero-Allies-Front", "sec 10", "tap bt_tutorial_ok", "sec 2", "tap bt_tutorial_ok", "sec 3");
		HostPlay.Do("tap Hero-Allies-FrontLeft", "tap Hero-Hostile-LeftEnd", "sec 10");
		Assert.False(skeleton.Alive);
		HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-TopRight", "sec 10");
		// The win moves the step to State_03_001 before the victory panel's next button is tapped.
		Assert.Equal(TutorialStep.State_03_001, TutorialManager.Instance.CurrentStep);
		Assert.Contains("txt_tut_state_3_001_lb_desc", HostPlay.Do("tap bt_next", "sec 10", "screen"));
		Assert.Equal("Map", Application.loadedLevelName);
	}
}
