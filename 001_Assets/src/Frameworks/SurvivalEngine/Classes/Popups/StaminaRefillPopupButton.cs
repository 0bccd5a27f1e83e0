/*
 * Button for the stamina refill popup. It registers itself in the static slot that matches its
 * action, so the popup can relabel or toggle it, and it forwards each click to
 * StaminaRefillPopup.self.ButtonClick.
 */
using UnityEngine;

using ALTEVEL;

public class StaminaRefillPopupButton : Button
{

	public enum Action
    {
        Dismiss,
        DismissRestore
    }

    /// <summary>
    /// Each slot holds one button per action. A second button with the same action overwrites the
    /// slot, and either one's OnDestroy clears it.
    /// </summary>
    public static StaminaRefillPopupButton bt_dismiss { get; private set; }
    public static StaminaRefillPopupButton bt_restore { get; private set; }

    public Action action;
    public TMPro.TextMeshPro label;

    protected override void Awake() {
        base.Awake();
        
        switch (action)
        {
            case Action.Dismiss: bt_dismiss = this; break;
            case Action.DismissRestore: bt_restore = this; break;
        }
    }

    protected override void OnDestroy()
    { 
        base.OnDestroy();
        
        switch (action)
        {
            case Action.Dismiss: bt_dismiss = null; break;
            case Action.DismissRestore: bt_restore = null; break;
        }
    }

    protected override void OnClick()
    { 
        base.OnClick();
        StaminaRefillPopup.self.ButtonClick(action);
    }
}
