using System;
using System.IO;
using System.Linq;
using ALTEVEL;
using UnityEngine;
using Xunit;

// The City and the scenes it leads to (issue 19), as a logged-in session of the stand-in server's player p1.
[Collection("Host")]
public class CityScenesTests
{
	// A logged-in session: the cloud set up, the player's id saved.
	static void LogIn()
	{
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
		PlayerInfo.sharedInstance.playerId = "p1";
		PlayerInfo.sharedInstance.Save();
	}

	static void Start(string scene)
	{
		if (TweenEngine.Instance != null) UnityEngine.Object.DestroyImmediate(TweenEngine.Instance.gameObject);	// nothing delayed from a former world
		Utils.sceneBackStack.Clear();
		SceneManager.sharedManager.userData = null;
		HostPlay.Start(scene);
		LogIn();
		BackgroundMusic.CheckLoaded();
		TutorialManager.Instance.SkipToStep(TutorialStep.State_Finished);
	}

	// The City as reached from the Map's City button, its status request answered.
	static string StartCity()
	{
		Start("Map");
		HostPlay.Do("wait 60");
		SceneMap.self.OnButtonClick(MapButton.Action.City);
		return HostPlay.Do("wait 30", "scene", "screen");
	}

	static bool Entering(string chamber)
	{
		return Chamber.GoingToChamberID == chamber || Chamber.CurrentChamberID == chamber;
	}

	[Fact]
	public void CityIsReachedFromTheMapItsRoomsAndPlacesGoWhereTheySayAndLeaveReturnsToTheMap()
	{
		string city = StartCity();
		Assert.StartsWith("City", city);
		Assert.Contains("22/22", city);	// the top menu shows the server's status (p1's stamina at level 2)
		foreach (string room in new[] { "BLACKSMITH", "SHOP", "TAVERN", "TEMPLE", "TRAINING", "VAULT", "Event Log", "Live Events", "Guilds", "Lore", "Auction" })
			Assert.Contains(room, city);

		// a room is a chamber of the Map: the Map is loaded and enters it
		Assert.Equal("Map\n", HostPlay.Do("tap GoTemple", "wait 20", "scene").Replace("\r", ""));
		Assert.True(Entering("Temple"));
		Assert.Equal(new[] { "Map", "City" }, Utils.sceneBackStack);

		// a place of the list that is a scene of its own, and the list's Map row goes back
		StartCity();
		Assert.Equal("LiveEvents\n", HostPlay.Do("wait 10", "tap city_LiveEvents", "wait 10", "scene").Replace("\r", ""));
		Assert.Equal("City\n", HostPlay.Do("tap bt_back", "wait 10", "scene").Replace("\r", ""));
		Assert.Equal("Map\n", HostPlay.Do("wait 10", "tap city_Map", "wait 30", "scene").Replace("\r", ""));
		Assert.True(Entering("Map"));
	}
}
