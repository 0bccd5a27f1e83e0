using Saga.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripted tutorial battles 2 and 3 (ScriptedBattleTutorial, State_04_001..State_04_013 and State_06_003..State_06_015),
// started as the developers do: scene_pve, then the console's tutorial2 / tutorial3 (the Adventures tutorial quest's encounters).
[Collection("Host")]
public class TutorialBattleTests
{
	/// <summary>
	/// A name with no matching active object makes GameObject.Find return null, so the GetComponent
	/// call throws instead of returning a null slot.
	/// </summary>
	internal static BattleSlotBase Slot(string name) { return GameObject.Find(name).GetComponent<BattleSlotBase>(); }

	/// <summary>
	/// The first wait lets scene_pve come up before the console command; the returned screen text
	/// holds the battle's first tutorial message for the caller to check.
	/// </summary>
	static string StartBattle(string command)
	{
		HostPlay.Start("scene_pve");
		return HostPlay.Do("sec 10", "console " + command, "sec 10", "screen");
	}

	/// <summary>
	/// The step and the victory panel's next scene are checked before the tap, because the tap
	/// leaves the battle scene.
	/// </summary>
	static void WonToTheMap(TutorialStep step)
	{
		Assert.Equal(step, TutorialManager.Instance.CurrentStep);
		Assert.Equal("Map", UIPanelVictory.overrideNextSceneId);
		HostPlay.Do("tap bt_next", "sec 10");
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void SecondBattleSweepsTheFoesMovesTheHunterAndWinsOnTheSquiresThirdStrike()
	{
		Assert.Contains("txt_tut_state_04_001", StartBattle("tutorial2"));
		Assert.Equal("385ac73e-3646-47f5-8524-89eab88db199", BattleController.Instance.battle.SubQuestId);
		BattleSlotBase wolf = Slot("Hero-Hostile-Front"), skeleton = Slot("Hero-Hostile-RightEnd"), hunter = Slot("Hero-Allies-FrontLeft");

		// the squire's strike: only the three front wolves take a touch; it reaches every foe
		HostPlay.Do("tap bt_tutorial_ok", "sec 2", "tap Hero-Allies-Front");
		// Only the front wolves can be picked as the squire's target.
		Assert.True(Slot("Hero-Hostile-FrontLeft").getInput() && Slot("Hero-Hostile-TopRight").getInput());
		Assert.False(skeleton.getInput());
		Assert.Contains("txt_tut_state_04_003", HostPlay.Do("tap Hero-Hostile-Front", "sec 10", "screen"));
		// The picked wolf ends at 50 and the unpickable skeleton at 10: one strike reaches foes
		// that cannot be picked.
		Assert.Equal(50f, wolf.ActiveHealth);
		Assert.Equal(10f, skeleton.ActiveHealth);

		// the hunter dragged from the front left place to the front right one, then its shot at the back skeleton
		HostPlay.Do("tap bt_tutorial_ok", "sec 2", "tap bt_tutorial_ok", "sec 3", "drag Hero-Allies-FrontLeft Hero-Allies-LeftEnd", "sec 2");
		// The drop object's name and the Slots value it gives differ, so a change to either breaks
		// this check.
		Assert.Equal(Slots.TopRight, hunter.Slot);
		// The slot object keeps its name after the move, so the hunter is still tapped as
		// Hero-Allies-FrontLeft.
		Assert.Contains("txt_tut_state_04_008", HostPlay.Do("tap Hero-Allies-FrontLeft", "tap Hero-Hostile-RightEnd", "sec 10", "screen"));
		Assert.False(skeleton.Alive);

		// the priest heals the squire; the squire's second and third strikes: the third wins and its step sends the victory to the Map
		HostPlay.Do("tap bt_tutorial_ok", "sec 3", "tap Hero-Allies-TopRight", "tap Hero-Allies-Front", "sec 10");
		Assert.Contains("txt_tut_state_04_011", HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-TopRight", "sec 10", "screen"));
		HostPlay.Do("tap bt_tutorial_ok", "sec 3", "tap Hero-Allies-Front", "tap Hero-Hostile-FrontLeft", "sec 10");
		Assert.False(wolf.Alive);
		WonToTheMap(TutorialStep.State_05_001);
	}

	[Fact]
	public void ThirdBattleRevivesTheSquireWithThePotionOfLifeAndWinsBeforeTheChargedSkeletonStrikes()
	{
		// The returned screen is not checked here; the first checked message comes after the
		// squire's strike.
		StartBattle("tutorial3");
		BattleSlotBase squire = Slot("Hero-Allies-Front"), skeleton = Slot("Hero-Hostile-RightEnd"), charged = Slot("Hero-Hostile-LeftEnd");

		// the squire's strike; the monsters' charge bar goes down (a balloon on it pauses their turn), then they fell the squire
		Assert.Contains("txt_tut_state_06_003", HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-Front", "sec 5", "screen"));
		Assert.Contains("txt_tut_state_06_005", HostPlay.Do("tap tutorial_overlay", "sec 1", "screen"));
		Assert.Contains("txt_tut_state_06_005_10", HostPlay.Do("tap tutorial_overlay", "sec 10", "screen"));
		Assert.False(squire.Alive);

		// the battle's inventory: only the potion of life can be picked, and only the squire takes it
		Assert.Contains("txt_tut_state_06_005_1", HostPlay.Do("tap bt_inventory", "sec 5", "screen"));
		// The plain potion stays in the list but cannot be picked; only it_life is tapped below.
		Assert.False(GameObject.Find("it_potion").GetComponent<Selectable>().interactable);
		Assert.Contains("txt_tut_state_06_008", HostPlay.Do("tap it_life", "sec 5", "tap Hero-Allies-TopRight", "tap Hero-Allies-Front", "sec 10", "screen"));
		// The potion of life brings the felled squire back at 100.
		Assert.Equal(100f, squire.ActiveHealth);

		// the archer shoots the back skeleton; the imp strikes, and the monsters' charge goes to the back left skeleton
		HostPlay.Do("tap bt_tutorial_ok", "sec 3", "tap bt_tutorial_ok", "sec 3", "tap Hero-Allies-FrontLeft", "tap Hero-Hostile-RightEnd", "sec 10");
		Assert.False(skeleton.Alive);
		Assert.Contains("txt_tut_state_06_010", HostPlay.Do("tap Hero-Allies-LeftEnd", "tap Hero-Hostile-FrontLeft", "sec 3", "screen"));
		// The charge left on the back left skeleton is why the battle must end in the next strike.
		Assert.True(charged.IsCharged);

		// the squire's strike fells every foe left before the charged one strikes
		HostPlay.Do("tap tutorial_overlay", "sec 5", "tap Hero-Allies-Front", "tap Hero-Hostile-Front", "sec 10");
		Assert.False(charged.Alive);
		// The squire ends at 25 after 100 from the potion: the hits in between came to 75.
		Assert.Equal(25f, squire.ActiveHealth);
		WonToTheMap(TutorialStep.State_07_001);
	}
}
