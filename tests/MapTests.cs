/*
 * Plays the map hub as logged-in player p1. It covers quests, regions and fog, the quest and
 * dungeon popups and their Go buttons, the city popup and its rooms, and the top menu's stamina
 * refill, premium shop and profile rename. It also covers the settings screen and a status
 * request. StartMap starts the scene fresh and logs in; Enter alone is used after reloading Map so
 * the player's saved state is kept. Screen text holds localization keys, so assertions look for
 * keys such as txt_quest_forest.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The Map hub: started at scene Map as a logged-in session of the stand-in server's player p1.
[Collection("Host")]
public class MapTests
{
	// What a logged-in session holds: the cloud set up, the player's ids and name saved, the music
	// player loaded (it reads the saved settings), the tutorial behind.
	static void LogIn()
	{
		HostPlay.LogIn();
		BackgroundMusic.CheckLoaded();
	}

	// The map after its request, the heal popup dismissed and the camera's focus moves done.
	static string StartMap()
	{
		HostPlay.Start("Map");
		LogIn();
		return Enter();
	}

	/// <summary>
	/// Also called on its own after Application.LoadLevel("Map"), when the session is already
	/// logged in.
	/// </summary>
	static string Enter()
	{
		return HostPlay.Do("wait 60", "tap bt_heal_ok", "wait 150", "screen");
	}

	[Fact]
	public void MapShowsTheServersQuestsAndRegionsWithFogOverTheLockedOnes()
	{
		string screen = StartMap();

		Assert.Contains("txt_map_quest_adv_easy_nam", screen);
		Assert.Contains("txt_map_quest_dungeon_nam", screen);
		Assert.Equal(new[] { "q1", "q2" }, SceneMap.self.data.Quests.Select(q => (string)q.QuestID));
		Assert.Equal(new[] { "vale" }, SceneMap.self.data.Regions.Select(r => r.skin));
		// the vale's cells (the left half of the map) are cleared, the locked peaks stay under clouds
		var clouds = Host.FindObject("fog").GetComponentsInChildren<tk2dSprite>(true);
		// There are 72 cloud sprites, counting inactive ones because of the true argument. Every
		// sprite left of x 9.5 must be hidden and every one right of 10.5 shown, leaving the band
		// between unchecked.
		Assert.Equal(72, clouds.Length);
		Assert.DoesNotContain(clouds, c => c.transform.position.x < 9.5f && c.gameObject.activeSelf);
		Assert.All(clouds.Where(c => c.transform.position.x > 10.5f), c => Assert.True(c.gameObject.activeSelf));
	}

	[Fact]
	public void QuestPopupShowsRewardsLevelAndExpAndGoStartsTheQuest()
	{
		StartMap();
		string popup = HostPlay.Do("tap quest_0", "wait 20", "screen");
		Assert.Contains("txt_quest_forest", popup);
		Assert.Contains("squad_lvl 1", popup);
		// The exp label shows a range, 0 - 100 for this quest.
		Assert.Equal("0 - 100", MapQuestInfoPopUp.self.lb_exp.text);
		Assert.Equal(Saga.Common.QuestStatus.Active, MapQuestInfoPopUp.self.quest.Status);
		Assert.Contains("txt_item_ore", HostPlay.Do("tap reward_0", "wait 20", "screen"));

		HostPlay.Do("tap bt_go_quest", "wait 30");
		// Go saves the quest id in the prefs and starts the switch to the Adventures chamber.
		Assert.Equal("q1", UserPrefs.GetStringByKey(UserPrefsKey.key_started_quest_id));
		Assert.True(ChamberPlay.Entering("Adventures"));
	}

	[Fact]
	public void DungeonPopupGoesInAndTheLastLeftQuestOpensItsOwnPopup()
	{
		StartMap();
		string popup = HostPlay.Do("tap quest_1", "wait 20", "screen");
		Assert.Contains("txt_quest_crypt", popup);
		Assert.Contains("squad_lvl 2 - 30", popup);
		HostPlay.Do("tap bt_dungeon_go", "wait 30");
		Assert.Equal("q2", UserPrefs.GetStringByKey(UserPrefsKey.key_started_quest_id));
		// The dungeon's Go also flags the started quest as a dungeon.
		Assert.True(UserPrefs.GetBoolWithKey(UserPrefsKey.key_started_quest_is_dungeon));
		Assert.True(ChamberPlay.Entering("Adventures"));

		// the server keeps the quest last left; back on the map, its button opens the last-quest popup
		UserPrefs.RemoveKey(UserPrefsKey.key_started_quest_id);
		// Tells the server q1 was left; the five waits let the request finish before Map is
		// reloaded.
		RequestLeaveQuest.New(PlayerInfo.sharedInstance.playerId, "q1", null);
		HostPlay.Do("wait 5");
		Application.LoadLevel("Map");
		Enter();
		HostPlay.Do("tap quest_0", "wait 20");
		// The first quest's button now opens the last-quest popup instead of the quest info popup.
		Assert.True(Host.FindObject("last_quest").activeSelf);
		Assert.False(Host.FindObject("quest_info").activeSelf);
		HostPlay.Do("tap bt_last_dismiss", "wait 20");
		Assert.False(Host.FindObject("last_quest").activeSelf);
	}

	[Fact]
	public void CityPopupListsTheRoomsAndGoEntersTheChosenOne()
	{
		StartMap();
		// Next followed by Prev pages the room list away and back, and the resulting screen must
		// contain every room label.
		string city = HostPlay.Do("tap fm_City", "wait 20", "tap bt_next", "wait 10", "tap bt_prev", "wait 10", "screen");
		foreach (string room in new[] { "temple", "blacksmith", "shop", "training", "mercs", "vault", "lottery", "heroes" })
			Assert.Contains("city_room_lb_" + room, city);

		HostPlay.Do("tap bt_go", "wait 20");
		// The first Go, before any room is picked, heads to the Map chamber.
		Assert.True(ChamberPlay.Entering("Map"));
		HostPlay.Do("tap fm_City", "wait 20");
		// Picking the Shop room shows its description; Go then closes the popup and heads to the
		// Shop chamber.
		Assert.Contains("txt_city_shop_desc", HostPlay.Do("tap Shop", "wait 5", "screen"));
		HostPlay.Do("tap bt_go", "wait 20");
		Assert.False(Host.FindObject("city_popup").activeSelf);
		Assert.True(ChamberPlay.Entering("Shop"));
	}

	[Fact]
	public void TopMenuRefillsStaminaShowsPremiumUnpaidAndRenamesThePlayer()
	{
		string screen = StartMap();
		// 22/22 is current over maximum stamina right after login.
		Assert.Contains("22/22", screen);
		Assert.False(Host.FindObject("bt_back").activeSelf);

		StaminaManager.Instance.Stamina = 4;
		Assert.Contains("4/22", HostPlay.Do("wait 40", "screen"));
		HostPlay.Do("tap bt_stamina", "wait 20");
		// The refill costs 5 gems; after restoring, stamina is full and gems drop to 45, which is
		// 50 − 5 given the 50 the full-stamina test reads from the server.
		Assert.Equal("5", StaminaRefillPopup.self.price.text);
		Assert.Contains("22/22", HostPlay.Do("tap bt_stamina_restore", "wait 60", "screen"));
		Assert.Equal(45, AETopMenuGems.self.Gems);

		Assert.Contains("premium_shop", HostPlay.Do("tap bt_gems", "wait 20", "screen"));
		HostPlay.Do("tap bt_premium_close", "wait 20");
		// Closing the premium shop buys nothing, so no gems are recorded and the count stays at
		// 45.
		Assert.Equal(0, BuyPremiumPopUp.Instance.LastBoughtGems);
		Assert.Equal(45, AETopMenuGems.self.Gems);

		string profile = HostPlay.Do("tap bt_profile", "wait 20", "screen");
		Assert.Contains("rank 1 - rank_title_1", profile);
		Assert.Contains("pprofile_lb_lvl 2", profile);
		Assert.Contains("40 / 120", profile);
		Assert.Contains("Ragnar", HostPlay.Do("tap bt_change_name", "wait 20", "type input_name Ragnar", "tap bt_save_name", "wait 30", "screen"));
		Assert.Equal("Ragnar", PlayerPrefs.GetString("userName"));

		// After Map is reloaded, the top menu's data still holds the new name and 45 gems, so both
		// outlived the scene.
		Application.LoadLevel("Map");
		Enter();
		Assert.Equal("Ragnar", (string)AETopMenu.self.Info.name);
		Assert.Equal(45, (int)AETopMenu.self.Info.gems);
	}

	[Fact]
	public void ANineLetterNameTypedKeyByKeyIsSavedWhole()
	{
		StartMap();
		// input_name already holds hero, the name saved at login, so five keys make the nine
		// letters herowasdw, and the save keeps all of them.
		HostPlay.Do("tap bt_profile", "wait 20", "tap bt_change_name", "wait 20", "tap input_name", "key w", "key a", "key s", "key d", "key w");
		HostPlay.Do("tap bt_save_name", "wait 30");
		Assert.Equal("herowasdw", PlayerPrefs.GetString("userName"));
	}

	[Fact]
	public void RestoreAtFullStaminaIsOffAndTakesNoGems()
	{
		StartMap();
		HostPlay.Do("tap bt_stamina", "wait 20", "tap bt_stamina_restore", "wait 60");
		// Restoring at full stamina must leave the server's gem count at 50.
		Assert.Equal(50, (int)InventoryTests.Ask("requestStatusBarInfo")["gems"]);
	}

	[Fact]
	public void RefillWithoutEnoughGemsOffersThePremiumShop()
	{
		StartMap();
		// Two gems are below the 5-gem price, so the restore shows no_funds instead of spending.
		AETopMenuGems.self.UpdateGems(2);
		StaminaManager.Instance.Stamina = 4;
		HostPlay.Do("wait 20", "tap bt_stamina", "wait 20", "tap bt_stamina_restore", "wait 20");
		Assert.True(Host.FindObject("no_funds").activeSelf);
		HostPlay.Do("tap bt_premium_shop", "wait 20");
		Assert.True(BuyPremiumPopUp.Instance.Popup.Visible);
		Assert.Equal(4, (int)StaminaManager.Instance.Stamina);
	}

	[Fact]
	public void SettingsAndStaminaKeptAfterARestart()
	{
		StartMap();
		// Counts screen lines that are exactly lb_on: music and sound effects both start switched
		// on.
		Assert.Equal(2, HostPlay.Do("tap fm_Settings", "wait 20", "screen").Split('\n').Count(l => l.Trim() == "lb_on"));
		string off = HostPlay.Do("tap bt_music", "tap bt_sfx", "wait 5", "screen");
		Assert.Equal(2, off.Split('\n').Count(l => l.Trim() == "lb_off"));
		float vol;
		BackgroundMusic.Current.mainMixer.GetFloat("musicVol", out vol);
		// Turning music off is checked on the mixer as well as on the label.
		Assert.Equal(-80, vol);
		StaminaManager.Instance.Stamina = 4;

		// a new run: fresh settings, the music player reads the saved ones as the boot does
		Object.DestroyImmediate(BackgroundMusic.Current.gameObject);
		PlayerInfo.sharedInstance.settings = new PlayerInfo.Settings();
		Host.Reset();
		HostCommands.Start("Map");
		BackgroundMusic.CheckLoaded();
		Enter();
		Assert.Equal(2, HostPlay.Do("tap fm_Settings", "wait 20", "screen").Split('\n').Count(l => l.Trim() == "lb_off"));
		Assert.False(PlayerInfo.sharedInstance.settings.musicOn);
		Assert.Equal(4, (int)StaminaManager.Instance.Stamina);
	}

	[Fact]
	public void StatusBarRequestOutsideAChamberSwitchGoesThrough()
	{
		StartMap();
		Assert.Null(Chamber.GoingToChamberID);
		bool done = false;
		// RequestData is given a sender that calls its finish callback and sets done once the
		// reply arrives; level 2 is then read from the reply.
		AETopMenu.self.RequestData(finilize => ALTEVEL.UnifiedRequest.Instance.Send(data => { finilize(); done = true; }));
		HostPlay.Do("wait 10");
		Assert.True(done);
		Assert.Equal(2, AETopMenu.self.Info.level);
	}
}
