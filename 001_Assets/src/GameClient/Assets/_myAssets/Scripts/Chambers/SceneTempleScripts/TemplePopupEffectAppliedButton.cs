/*
 * Button on the result popup that closes it. A static registry of live buttons supports lookup by
 * action. Hiding the popup fires its OnDidHide event, which in the temple scene charges the price.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;

public class TemplePopupEffectAppliedButton : ALTEVEL.Button
{
    public enum Action
    {
        DismissTempleEffApplied,
    }

    public Action action;
    public GameObject glow;

    private static List<TemplePopupEffectAppliedButton> bts = new List<TemplePopupEffectAppliedButton>();

    /// <summary>
    /// A linear search that returns the first live button with this action, or null.
    /// </summary>
    public static TemplePopupEffectAppliedButton GetByAction(TemplePopupEffectAppliedButton.Action action)
    {
        foreach (var iter in bts)
        {
            if (iter.action == action)
            {
                return iter;
            }
        }

        return null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Paired with the removal in OnDestroy so the registry holds only live buttons.
        bts.Add(this);

        if (glow != null)
        {
            glow.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        bts.Remove(this);
    }

    protected override void OnClick()
    {
        base.OnClick();

        switch (action)
        {
            case Action.DismissTempleEffApplied:
                TemplePopupEffectApplied.self.Hide();
                break;
        }
    }
}
