/*
 * Sets up the tutorial pieces of two scenes. Register_Tutorial makes the map's loadable prefabs: a
 * fade with a hit area, and the level-up animation wired with the fields that
 * LevelUpAnimHandler.Play uses. BuildTutorial adds the tutorial popup with its Next and Skip
 * buttons and gives a glow sprite to every map button that has none. Register_PveTutorial makes
 * the battle tutorial's balloons, selectors, arrows and info balloon under battle/ paths.
 * BuildPveTutorial loads them back by those same paths into the scripted and subsequent tutorials,
 * so the two path lists must agree.
 */
using System.Linq;
using UnityEngine;

// The first-play tutorial's parts in the Map (TutorialBehaviour comes with the top menu): the tutorial
// popup with its Next/Skip buttons, the fade it lays over the screen, the level-up animation, and the
// glows it lights on the buttons it leaves enabled.
public static partial class SceneBuilder
{
	static void Register_Tutorial()
	{
		GameObject fade = Prefab("tutorial_fade");
		fade.AddComponent<BoxCollider2D>();
		fade.AddComponent<tk2dUIItem>();
		fade.AddComponent<tk2dSlicedSprite>().dimensions = new Vector2(20, 20);
		fade.AddComponent<TutorialFade>();

		GameObject level = Prefab("level_up_anim");
		level.AddComponent<BoxCollider2D>();
		var anim = level.AddComponent<LevelUpAnimHandler>();
		anim.spine_anim = level.AddComponent<SkeletonAnimation>();
		anim.lb_level = Lb(level, "lb_level_up");
	}

	/// <summary>
	/// Only declared in this part, with the body in the second part below; a partial method with no
	/// body would have its calls dropped by C#.
	/// </summary>
	static partial void BuildPveTutorial(GameObject panel, PanelManager popups);

	static partial void BuildTutorial(GameObject scene)
	{
		GameObject pop = Popup(scene, "tutorial", typeof(TutorialPopup));
		pop.GetComponent<TutorialPopup>().lb_desc = Lb(pop, "lb_tutorial");
		Btn<TutorialPopupButton>(pop, "bt_tutorial_next", b => b.action = TutorialPopupButton.Action.PopupNext);
		Btn<TutorialPopupButton>(pop, "bt_tutorial_skip", b => b.action = TutorialPopupButton.Action.PopupSkip);

		// the glows the steps light (a sprite the glow tween colours)
		foreach (MapButton b in scene.GetComponentsInChildren<MapButton>(true))
			if (b.glow == null) b.glow = Spr(b.gameObject, "glow");
		// Edits the loaded map_quest_button prefab itself rather than an instance, and adds a
		// sprite only to glow_circle children that have no sprite yet.
		foreach (Transform c in Resources.Load<GameObject>("map_quest_button").GetComponentsInChildren<Transform>(true))
			if (c.name == "glow_circle" && c.GetComponent<tk2dBaseSprite>() == null) c.gameObject.AddComponent<tk2dSprite>();
	}
}

// Scene scene_pve, the tutorial battles' parts: the scripted tutorial with its message popup, selectors,
// arrows and balloons over the battle panel's canvas, the hint tutorials beside it.
public static partial class SceneBuilder
{
	/// <summary>
	/// Makes a prefab with a RectTransform for UI layout, then adds the given components in order.
	/// </summary>
	static GameObject TutorialPrefab(string path, params System.Type[] components)
	{
		GameObject go = Prefab(path);
		go.AddComponent<RectTransform>();
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject Baloon(string path)
	{
		GameObject go = TutorialPrefab(path, typeof(Canvas), typeof(BaloonWidget));
		var w = go.GetComponent<BaloonWidget>();
		w.textContent = PveText<UnityEngine.UI.Text>(go, "text");
		w.gameObjectHand = Child(go, "hand");
		w.gameObjectInfo = Child(go, "info");
		return go;
	}

	static void Register_PveTutorial()
	{
		// These directions, in this order, are the ones BuildPveTutorial loads into baloonPrefabs,
		// so index 0 is down and index 4 is down_right.
		foreach (string d in new[] { "down", "right", "left", "up", "down_right" }) Baloon("battle/tutorial_baloon_" + d);
		TutorialPrefab("battle/tutorial_unit_selector");
		TutorialPrefab("battle/tutorial_unit_target");
		TutorialPrefab("battle/tutorial_monster_selector");
		for (int i = 0; i < 3; i++) TutorialPrefab("battle/tutorial_arrow_" + i);
		GameObject info = TutorialPrefab("battle/baloon_info", typeof(UIBaloonInfo));
		info.GetComponent<UIBaloonInfo>().label = PveText<UnityEngine.UI.Text>(info, "text");
	}

	static partial void BuildPveTutorial(GameObject panelGo, PanelManager popups)
	{
		// Reparenting with worldPositionStays false keeps the panel's local position, rotation and
		// scale under the new canvas.
		GameObject canvas = Root("BattleCanvas", typeof(Canvas));
		panelGo.transform.SetParent(canvas.transform, false);

		var message = PvePopup<UIPanelTutorialMessage>(popups, ScriptedBattleTutorial.popupPanelMessage);
		message.textMessage = PveText<UnityEngine.UI.Text>(message.gameObject, "message");
		// OK answers Ok and Skip answers Cancel.
		PveResult(message.gameObject, "bt_tutorial_ok", DialogResult.Ok);
		PveResult(message.gameObject, "bt_tutorial_skip", DialogResult.Cancel);

		var panel = panelGo.GetComponent<BattlePanel>();
		// One root carries all three tutorial components.
		GameObject go = Root("BattleTutorial", typeof(ScriptedBattleTutorial), typeof(BattleTutorial), typeof(SubsequentBattleTutorial));
		var t = go.GetComponent<ScriptedBattleTutorial>();
		t.buttonMenu = panel.buttonMenu;
		t.buttonInventory = panel.buttonInventory;
		t.buttonAutofight = panel.buttonAutoFight;
		// The tutorial's skip button is the panel's change-turn button.
		t.buttonSkip = panel.buttonChangeTurn;
		t.buttonInfo = panel.buttonInfo;
		t.itemResurectId = "it_life"; // the data set's potion of life
		GameObject overlay = Child(canvas, "tutorial_overlay", typeof(RectTransform), typeof(UnityEngine.UI.Image));
		t.overlayImage = overlay.GetComponent<UnityEngine.UI.Image>();
		// A click on the overlay calls the tutorial, and the overlay starts hidden.
		overlay.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(t.OnOverlayClicked);
		overlay.SetActive(false);
		t.buttonInventoryGlow = Child(panel.buttonInventory.gameObject, "glow");
		t.background = Child<ITouchable2D>(canvas, "background");
		t.unitSelectorPrefab = Resources.Load<GameObject>("battle/tutorial_unit_selector");
		t.unitTargetPrefab = Resources.Load<GameObject>("battle/tutorial_unit_target");
		t.monsterSelectorPrefab = Resources.Load<GameObject>("battle/tutorial_monster_selector");
		t.arrowPrefabs = new GameObject[3];
		// Indices 0 to 2 match the three arrows that were registered.
		for (int i = 0; i < 3; i++) t.arrowPrefabs[i] = Resources.Load<GameObject>("battle/tutorial_arrow_" + i);
		t.baloonPrefabs = new[] { "down", "right", "left", "up", "down_right" }.Select(d => Resources.Load<GameObject>("battle/tutorial_baloon_" + d)).ToArray();
		var s = go.GetComponent<SubsequentBattleTutorial>();
		// Both balloon directions use the one baloon_info prefab.
		s.baloonPrefabRight = s.baloonPrefabDown = Resources.Load<GameObject>("battle/baloon_info");
	}
}
