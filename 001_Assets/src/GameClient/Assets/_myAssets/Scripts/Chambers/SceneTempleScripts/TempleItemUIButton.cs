/*
 * Apply button on an offer panel; it forwards its action to the panel that owns it.
 */
using UnityEngine;

public class TempleItemUIButton : ALTEVEL.Button
{
	public enum Action
	{
		Apply
	}

    public Action action;
    public TempleItemUI itemUI;
    public tk2dBaseSprite glow;

	protected override void Awake()
	{
		base.Awake();
		// Unlike the other temple buttons, glow is used without a null check, so it must be
		// assigned.
		glow.gameObject.SetActive(false);
	}

	protected override void OnClick()
    {
        base.OnClick();

       itemUI.ButtonClick(action);
    }
}
