using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The Inventory chamber (issue 11): entered from the Map's fast menu as the stand-in server's player p1.
[Collection("Host")]
public class InventoryTests
{
	readonly ITestOutputHelper log;
	public InventoryTests(ITestOutputHelper log) { this.log = log; }

	// Starts at Map logged in as p1 (as a session after login holds it) and enters a chamber by its fast menu button.
	internal static string Enter(string button)
	{
		HostPlay.Start("Map");
		Saga.Cloud.initialize("game_db", "stand-in-key", "stand-in-secret");
		PlayerInfo.sharedInstance.playerId = "p1";
		PlayerInfo.sharedInstance.userId = "u1";
		PlayerInfo.sharedInstance.userName = "hero";
		PlayerInfo.sharedInstance.Save();
		TutorialManager.Instance.SkipToStep(TutorialStep.State_Finished);
		return HostPlay.Do("sec 3", "tap " + button, "sec 2", "screen");
	}

	[Fact]
	public void Debug()
	{
		log.WriteLine(Enter("fm_Inventory"));
		foreach (string c in (System.Environment.GetEnvironmentVariable("CH1CMDS") ?? "").Split(';'))
			log.WriteLine("> " + c + "\n" + HostPlay.Do(c));
		var a = InventoryItemAssambler.self;
		log.WriteLine("items " + a.itemsAll.Count + " cat " + a.ItemsCountOnActiveCategory + " scroll " + a.scrollView.gameObject.activeInHierarchy + " dels " + (a.scrollView.del_ItemsCount != null) + " rows " + a.scrollView.transform.childCount + " cl " + a.scrollView.ScrollView.ContentLength);
		foreach (var t in Object.FindObjectsOfType<InventoryItemUI>()) log.WriteLine("ui " + t.name + " " + t.gameObject.activeInHierarchy + " " + t.transform.parent.name);
	}
}
