/*
 * Buttons of the city popup: each one, by its action, stores itself in one of four static fields
 * in Awake and clears that field in OnDestroy, and forwards every click to
 * MapCityPopup.self.ButtonClick. MapCityItemUI and MapCityPopup use these fields, bt_go most of
 * all.
 */
using UnityEngine;

public class MapCityPopupButton : ALTEVEL.Button
{
    public enum Action { Cancel, Go, Previous, Next };
    public Action action;
    public tk2dBaseSprite glow;
    public static MapCityPopupButton bt_go;
    public static MapCityPopupButton bt_prev;
    public static MapCityPopupButton bt_next;
    public static MapCityPopupButton bt_cancel;

    protected override void Awake()
    {
        base.Awake();
        // Go's glow starts hidden, and if two buttons share an action, the last one to wake wins
        // the field.
        if (action == Action.Go) { glow.gameObject.SetActive(false); bt_go = this; }
        if (action == Action.Previous) { bt_prev = this; }
        if (action == Action.Next) { bt_next = this; }
        if (action == Action.Cancel) { bt_cancel = this; }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (action == Action.Go) { bt_go = null; }
        if (action == Action.Previous) { bt_prev = null; }
        if (action == Action.Next) { bt_next = null; }
        if (action == Action.Cancel) { bt_cancel = null; }
    }
    protected override void OnClick()
    {
        base.OnClick();
        // Requires the popup's Awake to have set MapCityPopup.self.
        MapCityPopup.self.ButtonClick(this.action);
    }
}
