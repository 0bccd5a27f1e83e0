using UnityEngine;
using TMPro;

// Scene Map, the Map chamber: the scrolling map camera, the quest button prefab, the quests' parent
// and the fog of war (a cloud per cell; each region skin's map tells which cells are open).
public static partial class SceneBuilder
{
	// The region skins the map art has, in the order they open: a skin's map opens the cells of its
	// region and of those before it ("r00_00": nothing open yet).
	static readonly string[] regionSkins = { "r00_00", "vale", "peaks" };
	const int fogWidth = 12, fogHeight = 6;

	static void Register_MapQuestButton()
	{
		GameObject go = Prefab("map_quest_button");
		go.name = "quest";
		foreach (System.Type t in new[] { typeof(tk2dUIItem), typeof(BoxCollider2D), typeof(tk2dSprite) }) go.AddComponent(t);
		var qb = go.AddComponent<MapQuestButton>();
		qb.title = Lb(go, "title");
		qb.title.gameObject.AddComponent<MeshRenderer>();
		qb.icon = Spr(go, "icon");
		qb.panel = Child<tk2dSlicedSprite>(go, "panel");
		qb.panel_white = Child<tk2dSlicedSprite>(go, "panel_white");
		qb.icon_teleport = Child(go, "icon_teleport").transform;
		qb.icon_teleport1 = Child(go, "icon_teleport1").transform;
		qb.arrow = Child(go, "arrow").transform;
		qb.arrow_circle = Spr(qb.arrow.gameObject, "circle");
		qb.arrow_icon = Spr(qb.arrow.gameObject, "icon");
		qb.glow_panel = Child<tk2dSlicedSprite>(go, "glow_panel");
		qb.glow_circle = Child(go, "glow_circle");
	}

	/// <summary>The fog map of a region skin: red 1 = open cell, 0.1 = cloud.</summary>
	static Texture2D FogMap(int index)
	{
		var tex = new Texture2D(fogWidth, fogHeight) { name = regionSkins[index] };
		int open = fogWidth * index / (regionSkins.Length - 1);
		for (int x = 0; x < fogWidth; x++)
			for (int y = 0; y < fogHeight; y++)
				tex.SetPixel(x, y, new Color(x < open ? 1 : 0.1f, 0, 0, 1));
		return tex;
	}

	static SceneMap mapChamber;

	static partial void BuildChamber_Map(GameObject chamber)
	{
		var map = mapChamber = chamber.GetComponent<SceneMap>();
		GameObject world = Child(chamber, "world");
		GameObject camGo = Child(world, "map_camera", typeof(Camera));
		camGo.GetComponent<Camera>().orthographicSize = 12;
		camGo.transform.localPosition = new Vector3(0, 0, -80);
		map.scrollCam = camGo.AddComponent<AECameraScroll>();
		map.scrollCam.rect = new Rect(-10, 10, 40, 30);

		map.questButtonSample = Resources.Load<GameObject>("map_quest_button").GetComponent<MapQuestButton>();
		map.bt_quest_parent = Child(world, "quests").transform;
		map.c_dung_name = new Color(1, 0.8f, 0.2f);

		var fog = Child<MapMatrixFogOfWar>(world, "fog");
		fog.width = fogWidth;
		fog.height = fogHeight;
		fog.camScroll = map.scrollCam;
		fog.cam = camGo.GetComponent<Camera>();
		fog.cloudSample = Spr(fog.gameObject, "cloud");
		fog.cloudSample.gameObject.AddComponent<MeshRenderer>();
		fog.regions = new Texture2D[regionSkins.Length];
		for (int i = 0; i < regionSkins.Length; i++) fog.regions[i] = FogMap(i);
		map.matrixFogOfWar = fog;
		Btn<MapButton>(chamber, "bt_city", b => b.action = MapButton.Action.City);	// the way to the City scene
	}
}
