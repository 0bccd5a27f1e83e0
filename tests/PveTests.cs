/*
 * Plays whole PvE battles through taps and frame waits. Start resets the player, loads scene_pve
 * and waits 300 frames. Each case then taps units, targets and buttons through HostPlay.Do and
 * checks health, effects, gems and the popups shown. Slot finds battle slots by GameObject name,
 * such as Hero-Allies-Front, and Shown tells whether a popup object exists and is active itself.
 * The revive cases use SkipUntilAllDown to skip turns until the revive popup appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A PvE battle: scene_pve started alone enters quest q1 through BattleScene's console `battle` command.
[Collection("Host")]
public class PveTests
{
	/// <summary>
	/// First throws if no slot has that name.
	/// </summary>
	static BattleSlotBase Slot(string name) { return Object.FindObjectsOfType<BattleSlotBase>().First(s => s.name == name); }

	/// <summary>
	/// activeSelf reads only the object's own flag, not whether its parents are active.
	/// </summary>
	static bool Shown(string popup) { var go = Host.FindObject(popup); return go != null && go.activeSelf; }

	static string Start()
	{
		// The reset comes before the scene loads, so each battle starts from reset player data.
		PlayerInfo.sharedInstance.Reset();
		HostPlay.Start("scene_pve");
		return HostPlay.Do("wait 300", "screen");
	}

	[Fact]
	public void AutoFightWinsBothWavesSendsTheResultAndNextGoesToMap()
	{
		Assert.Contains("120", Start());
		HostPlay.Do("tap bt_auto", "wait 1500");

		// Index 1 is the second of the two waves won.
		Assert.Equal(1, BattleController.Instance.currentWave);
		Assert.Contains("requestWaveInfo", GameServer.Server.Calls);
		Assert.NotNull(BattleController.Instance.battle.LastNotifyBattleResult);
		Assert.True(Shown("popUpVictory"));
		string screen = HostPlay.Do("screen");
		Assert.Contains("190", screen);
		Assert.Contains(BattleController.Instance.battle.ItemsGained, i => i.icon == "potion");
		// Two next taps are needed before the Map loads.
		HostPlay.Do("tap bt_next", "wait 10", "tap bt_next", "wait 60");
		Assert.Equal("Map", HostPlay.Do("scene").Trim());
	}

	[Fact]
	public void TheRequestOfTheSecondAndLastWaveTellsTheGraphItIsTheLast()
	{
		Start();
		var request = Object.FindObjectOfType<BattleScene>().graph.nodes.OfType<flowgraph.nodes.saga.cloud.RequestWave>().Single();
		HostPlay.Do("tap bt_auto");
		// Polls in 50-frame steps, at most 30 times, until the wave request holds its monsters,
		// then reads isLast from the same node.
		for (int i = 0; i < 30 && request.getValue("monsters") == null; i++)
			HostPlay.Do("wait 50");
		Assert.Equal(true, request.getValue("isLast"));
	}

	[Fact]
	public void ThePlayerTapsUnitsAndTargetsDrinksAPotionAndFiresTheChargedSuperSkill()
	{
		Start();
		BattleSlotBase knight = Slot("Hero-Allies-Front"), wolf = Slot("Hero-Hostile-Front");
		// the info button of a selected unit, and the monster info the panel opens for a monster
		HostPlay.Do("tap Hero-Allies-Front", "tap bt_info", "wait 5");
		Assert.True(Shown("popUpUnitInfo"));
		string info = HostPlay.Do("screen");
		Assert.Contains("txt_unit_knight", info);
		Assert.Contains("/120", info);
		Assert.Contains("txt_skill_cleave", info);
		HostPlay.Do("tap bt_close", "wait 30");
		BattleController.Instance.battlePanel.showUnitDescriptionAtSkill(wolf);
		info = HostPlay.Do("wait 5", "screen");
		Assert.Contains("txt_unit_wolf", info);
		Assert.Contains("txt_skill_bite", info);
		HostPlay.Do("tap bt_close", "wait 30");
		Assert.False(Shown("popUpMonsterInfo"));
		HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-Front", "wait 60");
		// The knight's cast leaves the wolf at 10 health.
		Assert.Equal(10f, wolf.ActiveHealth);
		// a cast ends the player's turn: the monsters' turn comes before the next cast
		HostPlay.Do("tap Hero-Allies-LeftEnd", "tap Hero-Hostile-Front", "wait 60");
		Assert.False(wolf.Alive);
		// The monsters' turn between the two casts leaves the knight at 96.
		Assert.Equal(96f, knight.ActiveHealth);

		HostPlay.Do("tap bt_skip", "wait 200");
		// Skipping a turn lets the monsters strike again: 96 → 88.
		Assert.Equal(88f, knight.ActiveHealth);
		HostPlay.Do("tap bt_inventory", "wait 5", "tap it_potion", "wait 30", "tap Hero-Allies-Front", "wait 200");
		// The potion raises the knight from 88 to 112, within its 120 maximum.
		Assert.Equal(112f, knight.ActiveHealth);

		// the knight's second cast charges its super skill; it fires once the turn that charged it has ended
		HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-FrontLeft", "wait 60");
		Assert.True(knight.IsCharged);
		HostPlay.Do("tap Hero-Allies-LeftEnd", "tap Hero-Hostile-FrontLeft", "wait 300");
		// Looked up only now, because after this turn the object named Hero-Hostile-Front is the
		// skeleton.
		BattleSlotBase skeleton = Slot("Hero-Hostile-Front");
		string cast = null;
		// Subscribed before the cast, and it records only the knight's skill name.
		BattleHandler.Instance.OnSkillPerformed += (c, t, s) => { if (c == knight) cast = s.Name; };
		HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-Front", "wait 60");
		// The charged cast is cleave. It leaves the skeleton at 20 and clears the knight's charge.
		Assert.Equal("txt_skill_cleave", cast);
		Assert.Equal(20f, skeleton.ActiveHealth);
		Assert.False(knight.IsCharged);
	}

	[Fact]
	public void AnAllysTwoTurnStrengthBuffRaisesTheKnightsNextStrikeAndEndsAfterItsTurns()
	{
		Start();
		BattleSlotBase knight = Slot("Hero-Allies-Front"), archer = Slot("Hero-Allies-LeftEnd"), wolf = Slot("Hero-Hostile-Front");
		// A two-turn +6 strength buff for the selected friendly unit replaces the archer's first
		// action.
		var buff = new Saga.Database.Entities.Action { Effect = Saga.Common.SkillEffects.Increase, Stats = Saga.Common.SkillStats.STR, Target = Saga.Common.Targets.Selected,
			Relation = Saga.Common.Relation.Friendly, Duration = Saga.Common.Duration.Next, Turns = 2 };
		buff.Power.fixedValue = 6;
		archer.ActiveSkill.Actions[0] = buff;
		// The knight's first action gets a ratio power of 5.
		knight.ActiveSkill.Actions[0].Power = new Saga.Database.Entities.SkillPower { fixedValue = 5, isRatio = true };
		HostPlay.Do("tap Hero-Allies-LeftEnd", "tap Hero-Allies-Front", "wait 200");
		// The buff lands on the knight: strength 6.
		Assert.Equal(6f, knight.statsActual.ActualSTR);
		HostPlay.Do("tap Hero-Allies-Front", "tap Hero-Hostile-Front", "wait 200");
		// The knight's boosted strike leaves the wolf at 10. By then the buff's turns are over, so
		// strength is back to 0 and no effects remain.
		Assert.Equal(10f, wolf.ActiveHealth);
		Assert.Equal(0f, knight.statsActual.ActualSTR);
		Assert.Empty(knight.effects);
	}

	static void SkipUntilAllDown()
	{
		// At most 40 skips of 100 frames each; the assertion fails the case if the popup never
		// appears.
		for (int i = 0; i < 40 && !Shown("popUpRevive"); i++)
			HostPlay.Do("tap bt_skip", "wait 100");
		Assert.True(Shown("popUpRevive"));
	}

	[Fact]
	public void AllUnitsDownRevivesForGemsOrShowsThePremiumPopupAndTheDefeat()
	{
		Start();
		SkipUntilAllDown();
		HostPlay.Do("tap bt_revive", "wait 60");
		Assert.All(BattleController.Instance.AllSlots.WithRelation(Saga.Common.Relation.Friendly), s => Assert.True(s.Alive));
		// Each revive here costs 3 gems: 50 − 3 = 47, and 44 after the second.
		Assert.Equal(47, BattleController.Instance.battle.GemsHad);
		// a second defeat brings the revive popup back
		Assert.False(Shown("popUpRevive"));
		SkipUntilAllDown();
		Assert.All(BattleController.Instance.AllSlots.WithRelation(Saga.Common.Relation.Friendly), s => Assert.False(s.Alive));
		HostPlay.Do("tap bt_revive", "wait 60");
		Assert.Equal(44, BattleController.Instance.battle.GemsHad);

		Start();
		// With 1 gem the revive cannot be paid, so the premium popup opens in gem mode and no gems
		// are taken.
		BattleController.Instance.battle.GemsHad = 1;
		SkipUntilAllDown();
		HostPlay.Do("tap bt_revive", "wait 30");
		Assert.Equal(BuyPremiumPopUp.Mode.Gems, BuyPremiumPopUp.Instance.CurrentMode);
		Assert.Equal(1, BattleController.Instance.battle.GemsHad);
		Assert.True(Shown("popUpRevive"));
		// Closing the premium popup and then the revive popup leads to the defeat popup.
		HostPlay.Do("tap bt_premium_close", "wait 90", "tap bt_close", "wait 60");
		Assert.True(Shown("popUpDefeat"));
		HostPlay.Do("tap bt_next", "wait 60");
		Assert.Equal("Map", HostPlay.Do("scene").Trim());
	}

	[Fact]
	public void ReviveTappedTwiceBeforeTheAnswerSpendsTheGemsOnce()
	{
		Start();
		SkipUntilAllDown();
		// The second tap lands before the answer, yet the gems drop by 3 only once.
		HostPlay.Do("tap bt_revive", "tap bt_revive", "wait 60");
		Assert.Equal(47, BattleController.Instance.battle.GemsHad);
	}

	[Fact]
	public void ThePauseMenuTogglesTheOptionsAndSurrenderLeavesTheBattle()
	{
		Start();
		var settings = PlayerInfo.sharedInstance.settings;
		// Each option is stored so the taps below can be checked as flips.
		bool skip = settings.autoSkip, music = settings.musicOn, sfx = settings.sfxOn;
		int speed = settings.speed;
		HostPlay.Do("tap bt_menu", "wait 5", "tap bt_options", "wait 5");
		Assert.True(Shown("popUpOptions"));
		HostPlay.Do("tap bt_autoskip", "tap bt_speed", "tap bt_music", "tap bt_sfx");
		// Read again after the taps, so the checks see the current settings.
		settings = PlayerInfo.sharedInstance.settings;
		Assert.Equal(!skip, settings.autoSkip);
		Assert.Equal(!music, settings.musicOn);
		Assert.Equal(!sfx, settings.sfxOn);
		Assert.NotEqual(speed, settings.speed);
		HostPlay.Do("tap bt_close", "wait 5", "tap bt_menu", "wait 5", "tap bt_surrender", "wait 5", "tap bt_leave", "wait 60");
		Assert.Equal("Map", HostPlay.Do("scene").Trim());
	}
}
