using System;
using System.IO;
using System.Linq;
using ALTEVEL;
using UnityEngine;
using Xunit;

// The City and the scenes it leads to, as a logged-in session of the stand-in server's player p1.
[Collection("Host")]
public class CityScenesTests
{
	static void Start(string scene)
	{
		Utils.sceneBackStack.Clear();
		HostPlay.Start(scene);
		HostPlay.LogIn();
		BackgroundMusic.CheckLoaded();
	}

	// The City as reached from the Map's City button, its status request answered.
	static string StartCity()
	{
		Start("Map");
		// The Map's request gets 60 frames to be answered before City is tapped.
		return HostPlay.Do("wait 60", "tap bt_city", "wait 30", "scene", "screen");
	}

	[Fact]
	public void CityIsReachedFromTheMapItsRoomsAndPlacesGoWhereTheySayAndLeaveReturnsToTheMap()
	{
		string city = StartCity();
		Assert.StartsWith("City", city);
		Assert.Contains("22/22", city);	// the top menu shows the server's status (p1's stamina at level 2)
		foreach (string room in new[] { "BLACKSMITH", "SHOP", "TAVERN", "TEMPLE", "TRAINING", "VAULT", "Event Log", "Live Events", "Guilds", "Lore", "Auction" })
			Assert.Contains(room, city);

		// a finger drawn leftwards over the rooms turns to their next page, and back
		HostPlay.Do("mouse 1000 360 down", "mouse 300 360", "mouse 300 360 up", "wait 30");
		Assert.Equal(1, SceneCity.self.pager.currentPage);
		HostPlay.Do("mouse 300 360 down", "mouse 1000 360", "mouse 1000 360 up", "wait 30");
		Assert.Equal(0, SceneCity.self.pager.currentPage);

		// a room is a chamber of the Map: the Map is loaded and enters it
		Assert.Equal("Map\n", HostPlay.Do("tap GoTemple", "wait 20", "scene").Replace("\r", ""));
		Assert.True(ChamberPlay.Entering("Temple"));
		// Entering a room leaves City behind Map on the back stack.
		Assert.Equal(new[] { "Map", "City" }, Utils.sceneBackStack);

		// a place of the list that is a scene of its own, and the list's Map row goes back
		StartCity();
		Assert.Equal("LiveEvents\n", HostPlay.Do("wait 10", "tap city_LiveEvents", "wait 10", "scene").Replace("\r", ""));
		Assert.Equal("City\n", HostPlay.Do("tap bt_back", "wait 10", "scene").Replace("\r", ""));
		Assert.Equal("Map\n", HostPlay.Do("wait 10", "tap city_Map", "wait 30", "scene").Replace("\r", ""));
		Assert.True(ChamberPlay.Entering("Map"));
	}

	[Fact]
	public void WithAQuestUnderwayARoomIsStillEnteredButLeavingTheCityGoesBackToTheQuest()
	{
		StartCity();
		// The quest id is set after the City loaded, so only the taps that follow see it.
		UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, "q1");
		HostPlay.Do("tap GoTraining", "wait 20");
		Assert.True(ChamberPlay.Entering("Training"));

		StartCity();
		UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, "q1");
		Assert.Equal("Map\n", HostPlay.Do("tap fm_Leave", "wait 20", "scene").Replace("\r", ""));
		Assert.True(ChamberPlay.Entering("Adventures"));
		// Leaving for the quest pushes no City onto the back stack.
		Assert.Empty(Utils.sceneBackStack.Where(s => s == "City"));
	}

	[Fact]
	public void TrainingAndMercenariesEnteredFromTheCityListTheirUnits()
	{
		StartCity();
		Assert.Contains("txt_unit_archer", HostPlay.Do("tap GoTraining", "sec 3", "screen"));
		StartCity();
		HostPlay.Do("tap GoShopUnits", "sec 4");
		Assert.Equal("ShopUnits", Chamber.CurrentChamberID);
	}

	[Theory]
	[InlineData("Guilds")]
	[InlineData("EventLog")]
	[InlineData("Lore")]
	[InlineData("LiveEvents")]
	[InlineData("Auction")]
	public void ACityPlaceLoadsShowsItsRowsAndItsBackButtonReturnsToTheCity(string place)
	{
		StartCity();
		Assert.Equal(place + "\n", HostPlay.Do("tap city_" + place, "wait 10", "scene").Replace("\r", ""));
		var rows = Host.FindObject("events");
		// Only EventLog lists 13 active rows. A missing "events" object counts as 0.
		Assert.Equal(place == "EventLog" ? 13 : 0, rows == null ? 0 : rows.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.Equal("City\n", HostPlay.Do("tap bt_back", "wait 10", "scene").Replace("\r", ""));
	}

	[Fact]
	public void UnitInfoAsksForTheChosenUnitAndLeavesToWhereItWasOpened()
	{
		StartCity();
		var unit = new UnitInfo { UnitID = "un2" };
		SceneUnitInfo.unitSelected = unit;
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// The request log goes to the console. The finally below restores it even if the load
		// throws, or later tests would write into this writer.
		Console.SetOut(log);
		string screen;
		try { Utils.LoadLevelAsync("UnitInfo"); screen = HostPlay.Do("wait 30", "scene", "screen"); }
		finally { Console.SetOut(console); }
		Assert.StartsWith("UnitInfo", screen);
		Assert.Contains("\"uid\":\"un2\"", log.ToString());	// requestInventoryForUnit for the chosen unit
		Assert.Contains("22/22", screen);	// then the status request, answered
		Assert.Equal("City\n", HostPlay.Do("tap bt_leave", "wait 10", "scene").Replace("\r", ""));
		// Leaving clears the static selection.
		Assert.Null(SceneUnitInfo.unitSelected);
	}

	[Fact]
	public void PlayerInfoLeavesBackAndItsAchievementsButtonAsksForTheAchievementsScene()
	{
		StartCity();
		Utils.LoadLevelAsync("PlayerInfo");
		Assert.Equal("PlayerInfo\n", HostPlay.Do("wait 10", "scene").Replace("\r", ""));
		Assert.Equal("City\n", HostPlay.Do("tap bt_leave", "wait 10", "scene").Replace("\r", ""));
		Utils.LoadLevelAsync("PlayerInfo");
		Assert.Equal("Achievements\n", HostPlay.Do("wait 10", "tap bt_achievements", "wait 10", "scene").Replace("\r", ""));
		// The Achievements scene's back goes to PlayerInfo.
		Assert.Equal("PlayerInfo", Utils.BackScene());
	}
}
