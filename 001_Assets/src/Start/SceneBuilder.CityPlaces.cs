using System;
using UnityEngine;

// The city's places that are scenes of their own: Guilds, EventLog, Lore, LiveEvents, Auction. Each holds
// its IScene and the top menu (its back button leaves the scene); EventLog holds the log's list.
public static partial class SceneBuilder
{
	static GameObject Place(string name, Type scene)
	{
		BuildTopMenu(Root("HUD"));
		return Root(name, scene);
	}

	static void Build_Guilds() { Place("Guilds", typeof(SceneGuilds)); }

	static void Build_Lore() { Place("Lore", typeof(SceneLore)); }

	static void Build_LiveEvents() { Place("LiveEvents", typeof(SceneLiveEvents)); }

	static void Build_Auction() { Place("Auction", typeof(SceneAuction)); }

	static void Build_EventLog()
	{
		GameObject log = Place("EventLog", typeof(SceneEventLog));
		GameObject row = Child(log, "event_row", typeof(tk2dSprite));
		Lb(row, "lb_event");
		AEScrollViewHandler list = Scroll(log, "events", row, 13, 1);
		list.loadAtStart = true;
		log.GetComponent<SceneEventLog>().scrollView = list;
	}
}
