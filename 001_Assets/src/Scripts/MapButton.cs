/*
 * Map buttons keep themselves in a static list while they exist, so FindByAction can look one up
 * by its action. A click forwards the button's action to SceneMap.self.OnButtonClick.
 */
using System.Collections.Generic;

public class MapButton : ALTEVEL.Button
{
	public enum Action
	{
		CloseQuestInfo,
		City,
		Inventory,
		Squad,
		Waypoint,
		GoQuest,
		DungeonClose,
		DungeonGo,
		TeleportBreakCancel,
		TeleportBreakOk,
		LastCampainDismiss,
		GoLottery,
	}

	static List<MapButton> bts = new List<MapButton>();
	public static MapButton FindByAction(MapButton.Action action)
	{
		// Returns the first live button with that action, or null when none is registered.
		return bts.Find(obj => obj.action == action);
	}

	public MapButton.Action action;
	public tk2dBaseSprite glow;

	protected override void Awake()
	{
		base.Awake();
		bts.Add(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		bts.Remove(this);
	}

	protected override void OnClick()
	{
		base.OnClick();
		SceneMap.self.OnButtonClick(action);
	}
}
