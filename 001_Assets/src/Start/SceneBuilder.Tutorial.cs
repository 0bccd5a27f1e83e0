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

		if (Resources.Load<GameObject>("level_up_anim") != null) return;
		GameObject level = Prefab("level_up_anim");
		level.AddComponent<BoxCollider2D>();
		var anim = level.AddComponent<LevelUpAnimHandler>();
		anim.fadeChildren = new GameObject[0];
		anim.spine_anim = level.AddComponent<SkeletonAnimation>();
		anim.lb_level = Lb(level, "lb_level_up");
	}

	static partial void BuildTutorial(GameObject scene)
	{
		GameObject pop = Popup(scene, "tutorial", typeof(TutorialPopup));
		pop.GetComponent<TutorialPopup>().lb_desc = Lb(pop, "lb_tutorial");
		Btn<TutorialPopupButton>(pop, "bt_tutorial_next", b => b.action = TutorialPopupButton.Action.PopupNext);
		Btn<TutorialPopupButton>(pop, "bt_tutorial_skip", b => b.action = TutorialPopupButton.Action.PopupSkip);

		// the glows the steps light (a sprite the glow tween colours)
		foreach (MapButton b in scene.GetComponentsInChildren<MapButton>(true))
			if (b.glow == null) b.glow = Spr(b.gameObject, "glow");
		foreach (Transform c in Resources.Load<GameObject>("map_quest_button").GetComponentsInChildren<Transform>(true))
			if (c.name == "glow_circle" && c.GetComponent<tk2dBaseSprite>() == null) c.gameObject.AddComponent<tk2dSprite>();
	}
}
