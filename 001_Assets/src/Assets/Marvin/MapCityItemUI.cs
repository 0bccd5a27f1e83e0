/*
 * Drives one clickable room tile on the city map popup and, through static helpers, the whole set
 * of tiles. Each tile adds itself to a shared static list in Awake and removes itself in
 * OnDestroy, so RefreshSelected and Reinit can reach every live tile. A click writes the room's
 * title, description and icon into MapCityPopup.self. The first click on a room selects it and
 * enables the Go button unless the room is coming soon; clicking the already selected room clicks
 * Go for the player. MapCityPopup.self and MapCityPopupButton.bt_go must exist before any tile is
 * clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapCityItemUI : ALTEVEL.Button
{
    /// <summary>
    /// None is the non-room value: init hides a tile set to it, and the three text and icon lookups
    /// fall back to their city-wide entries for it.
    /// </summary>
    public enum Action : int {None, Temple, Blacksmith, Shop, Training, Mercenaries, Vault, Lottery, Heroes };
    public Transform bg;
    public tk2dSprite icon;
    public tk2dBaseSprite glow;
    public tk2dBaseSprite glow_selected;
    public TMPro.TextMeshPro lb_name;
    public Transform locker;
    public Action action;
    /// <summary>
    /// When true, init shows the locker, and OnClick leaves the Go button inactive on selection.
    /// </summary>
    public bool comingSoon;
    /// <summary>
    /// Start turns this into comingSoon = true in non-debug builds and false in debug builds,
    /// replacing whatever comingSoon was set to.
    /// </summary>
    public bool overrideAsDev;

    private string selectSound;

    /// <summary>
    /// Shared by every instance, in the order the tiles ran Awake.
    /// </summary>
    private static List<MapCityItemUI> items = new List<MapCityItemUI>();
    public static MapCityItemUI FindByAction(Action action)
    {
        // List.Find returns null when no live tile has this action, and the first registered tile
        // when several do.
        return items.Find((obj) => { return obj.action == action; });
    }

    public static void RefreshSelected()
    {
        for (int x = 0; x < items.Count; x++)
        {
            MapCityItemUI item = items[x];
            // Exactly the tiles whose action equals the popup's currentRoom show the selection
            // glow, so a currentRoom of None clears every visible tile.
            item.glow_selected.gameObject.SetActive(MapCityPopup.self.currentRoom == item.action);
        }
    }

    public static void Reinit()
    {
        for (int x = 0; x < items.Count; x++)
        {
            // Re-applies label text, locker and icon from each tile's current action and
            // comingSoon values.
            items[x].init();            
        }
    }

    protected override void Awake()
    {
        base.Awake();
        items.Add(this);
        // Both glows start hidden, and RefreshSelected later drives glow_selected.
        glow.gameObject.SetActive(false);
        glow_selected.gameObject.SetActive(false);
        // Clears the base button's click sound, because OnClick plays the room's own selectSound,
        // and only when the selection changes.
        clickSound = null;
    }

    protected override void Start()
    {
        base.Start();
        if (this.overrideAsDev)
        {
            // Runs before init so the locker reflects the adjusted flag.
            this.comingSoon = !Debug.isDebugBuild;
        }
        init();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Keeps the static list from holding destroyed tiles that the static helpers would
        // otherwise touch.
        items.Remove(this);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnClick()
    {
        base.OnClick();
        // The popup texts are refreshed on every click, including the second click that triggers
        // Go.
        MapCityPopup.self.lb_title.text = getTitleText(this.action);
        MapCityPopup.self.lb_desc.text = getDescText(this.action);

        MapCityPopup.self.chamber_icon.SetSprite(getChamberIcon(action));

        // Two-click flow, for example with currentRoom None: the first click on Vault plays
        // "select_vault", sets currentRoom to Vault and enables Go; a second click on Vault clicks
        // Go, and ButtonClick then loads the Vault scene.
        if (MapCityPopup.self.currentRoom != this.action)
        {
            AESoundManager.Instance.PlaySFX(selectSound);
            MapCityPopup.self.currentRoom = this.action;
            MapCityPopupButton.bt_go.Active = !this.comingSoon;
        }
        else
        {
            MapCityPopupButton.bt_go.PerformClick();
        }
        // Runs after currentRoom is updated so the glow moves to the newly selected tile.
        RefreshSelected();
    }

    /// <summary>
    /// Returns the sprite name for the popup's chamber_icon; None and any unlisted value fall back
    /// to "city", the same sprite Show uses.
    /// </summary>
    public static string getChamberIcon(Action action)
    {
        switch (action)
        {
            case Action.Blacksmith:
                return "blacksmith";
            case Action.Mercenaries:
                return "mercenaries";
            case Action.Shop:
                return "shop";
            case Action.Temple:
                return "temple";
            case Action.Training:
                return "training";
            case Action.Vault:
                return "vault";
            case Action.Lottery:
                return "lottery";
            case Action.Heroes:
                return "heroes";
            default:
                return "city";
        }
    }
    /// <summary>
    /// When soon is true, the action is ignored and the "lb_soon" text is returned; OnClick and
    /// init call this without it.
    /// </summary>
    public static string getTitleText(Action action, bool soon = false)
    {
        if (soon)
            return LocalLang.findTextWithStringId("lb_soon");
        
        switch (action)
        {
            case Action.Blacksmith:
                return LocalLang.findTextWithStringId("city_room_lb_blacksmith");
            case Action.Mercenaries:
                return LocalLang.findTextWithStringId("city_room_lb_mercs");
            case Action.Shop:
                return LocalLang.findTextWithStringId("city_room_lb_shop");
            case Action.Temple:
                return LocalLang.findTextWithStringId("city_room_lb_temple");
            case Action.Training:
                return LocalLang.findTextWithStringId("city_room_lb_training");
            case Action.Vault:
                return LocalLang.findTextWithStringId("city_room_lb_vault");
            case Action.Lottery:
                return LocalLang.findTextWithStringId("city_room_lb_lottery");
            case Action.Heroes:
                return LocalLang.findTextWithStringId("city_room_lb_heroes");
            default:
                return LocalLang.findTextWithStringId("city_room_lb_city");
        }
    }


    /// <summary>
    /// Each room maps to its own localization key, and None or any unlisted value falls back to the
    /// city-wide description.
    /// </summary>
    public static string getDescText(Action action)
    {
        switch (action)
        {
            case Action.Blacksmith:
                return LocalLang.findTextWithStringId("txt_city_smith_desc");
            case Action.Mercenaries:
                return LocalLang.findTextWithStringId("txt_city_mercs");
            case Action.Shop:
                return LocalLang.findTextWithStringId("txt_city_shop_desc");
            case Action.Temple:
                return LocalLang.findTextWithStringId("txt_city_temple_desc");
            case Action.Training:
                return LocalLang.findTextWithStringId("txt_city_train_desc");
            case Action.Vault:
                return LocalLang.findTextWithStringId("txt_city_vault_desc");
            case Action.Lottery:
                return LocalLang.findTextWithStringId("txt_city_lotery_desc");
            case Action.Heroes:
                return LocalLang.findTextWithStringId("txt_city_heroes_desc");
            default:
                return LocalLang.findTextWithStringId("txt_city_desc");
        }
    }

    private void init()
    {
        this.action = action;
        lb_name.text = getTitleText(this.action);
        // Rebuilds the text mesh right away so the label's geometry matches the new text in this
        // frame.
        lb_name.ForceMeshUpdate();
        // A coming-soon tile shows the locker overlay.
        locker.gameObject.SetActive(comingSoon);
        switch (this.action)
        {
            case MapCityItemUI.Action.Blacksmith:
                selectSound = "select_blacksmith";
                icon.SetSprite("a109");
                break;
            case MapCityItemUI.Action.Shop:
                selectSound = "select_shop";
                icon.SetSprite("a111");
                break;
            case MapCityItemUI.Action.Mercenaries:
                selectSound = "select_mercenaries";
                icon.SetSprite("a139");
                break;
            case MapCityItemUI.Action.Temple:
                selectSound = "select_temple";
                icon.SetSprite("a125");
                break;
            case MapCityItemUI.Action.Training:
                selectSound = "select_training";
                icon.SetSprite("a108");
                break;
            case MapCityItemUI.Action.Vault:
                selectSound = "select_vault";
                icon.SetSprite("a030");
                break;
            case MapCityItemUI.Action.Lottery:
                selectSound = "select_lottery";
                icon.SetSprite("a164");
                break;
            case MapCityItemUI.Action.Heroes:
                selectSound = "select_heroes";
                icon.SetSprite("a106");
                break;
            default:
                // A tile with no room action gets no sound and is deactivated.
                selectSound = string.Empty;
                if (gameObject.activeSelf) gameObject.SetActive(false);
                break;
        }
    }
}
