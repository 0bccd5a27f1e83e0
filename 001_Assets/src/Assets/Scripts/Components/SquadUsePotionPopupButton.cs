/*
 * The Drink and Cancel buttons of the potion popup. Each button registers itself in a static list
 * while alive, and a click passes its action to the popup's ButtonClick.
 */
using System.Collections.Generic;

public class SquadUsePotionPopupButton : ALTEVEL.Button
{
	public enum Action
	{
		Drink,
		Cancel
	}

	static List<SquadUsePotionPopupButton> bts = new List<SquadUsePotionPopupButton>();
	public static SquadUsePotionPopupButton GetByAction (Action action)
	{
		return bts.Find(obj => obj.action == action);
	}

	public Action action;
	public tk2dBaseSprite glow;

	protected override void Awake ()
	{
		base.Awake();
		bts.Add(this);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();
		bts.Remove(this);
	}

	protected override void OnClick ()
	{
		base.OnClick();
		SquadUsePotionPopUp.self.ButtonClick(action);
	}
}
