/*
 * Builds the city room grid and handles the popup's own buttons. Awake publishes the instance as
 * MapCityPopup.self, then turns one template tile into one tile per entry of chambers, setting
 * action and flags before each tile's Start calls init. Show resets the popup to the city-wide
 * view with no room selected and Go disabled. Go closes the popup and starts loading the scene for
 * currentRoom, which the tiles set.
 */
using UnityEngine;

public class MapCityPopup : MonoBehaviour
{
    public MapCityItemUI firstItemSample;
    public tk2dSprite chamber_icon;
    public TMPro.TextMeshPro lb_title;
    public TMPro.TextMeshPro lb_desc;
    public AEPopup pop { get; private set; }
    [HideInInspector]
    public MapCityItemUI.Action currentRoom;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the tiles and the popup buttons reach this popup
    /// through it.
    /// </summary>
    public static MapCityPopup self;

    private class CityChamber
    {
        public MapCityItemUI.Action action;
        public bool commingSoon;
        public bool devOverride;

        public CityChamber(MapCityItemUI.Action action, bool commingSoon, bool devOverride)
        {
            this.action = action;
            this.commingSoon = commingSoon;
            this.devOverride = devOverride;
        }

    }

    private int row;
    /// <summary>
    /// Array order sets each tile's grid slot and name; Heroes is the one entry marked coming soon,
    /// so its tile shows the locker and never enables Go.
    /// </summary>
    private CityChamber[] chambers = new CityChamber[]
    {
        new CityChamber(MapCityItemUI.Action.Temple             , false, false),
        new CityChamber(MapCityItemUI.Action.Blacksmith         , false, false),
        new CityChamber(MapCityItemUI.Action.Shop               , false, false),
        new CityChamber(MapCityItemUI.Action.Training           , false, false),
        new CityChamber(MapCityItemUI.Action.Mercenaries        , false, false),
        new CityChamber(MapCityItemUI.Action.Vault              , false, false),
        new CityChamber(MapCityItemUI.Action.Lottery            , false,  false ),
        new CityChamber(MapCityItemUI.Action.Heroes             , true,  false),
    };

    private void Awake()
    {
        MapCityPopup.self = this;
        pop = GetComponent<AEPopup>();

        //instantiate chamber items
        for (int x = 0; x < chambers.Length; x++)
        {
            CityChamber item = chambers[x];
            // Slot 0 reuses the template itself and every other slot is a clone of it, so the
            // template must already be configured as a tile.
            MapCityItemUI obj = (x == 0) ? firstItemSample : Object.Instantiate(firstItemSample) as MapCityItemUI;
            // Three columns: index 7 (Heroes) gives row 2 and column 1.
            int r = ((int)x / 3);
            int c = (int)x % 3;
            obj.name = item.action.ToString();
            obj.transform.parent = firstItemSample.transform.parent;
            // Column 0, 1, 2 maps to x of -6.5, 0, 6.5, and row r maps to y = -3 - 6r, so Heroes
            // lands at (0, -15).
            obj.transform.localPosition = new Vector3(-6.5f * (1 - c), -3 - 6 * r, 0f);
            // These values are set here and used later by the tile's Start, which runs init after
            // this loop.
            obj.action = item.action;
            obj.comingSoon = item.commingSoon;
            obj.overrideAsDev = item.devOverride;
        }
    }

    private void OnDestroy()
    {
        MapCityPopup.self = null;
    }

 
    public void Show()
    {
        // Reinit runs first so tiles pick up current texts before the popup opens.
        MapCityItemUI.Reinit();
        lb_title.text = LocalLang.findTextWithStringId("city_room_lb_city");
        lb_desc.text = LocalLang.findTextWithStringId("txt_city_desc");
        MapCityPopup.self.chamber_icon.SetSprite("city");
        // Clearing the selection before RefreshSelected removes every selection glow, and Go stays
        // disabled until a room is picked.
        this.currentRoom = MapCityItemUI.Action.None;
        MapCityItemUI.RefreshSelected();
        pop.Show();
        MapCityPopupButton.bt_go.Active = false;
    }


    public void ButtonClick(MapCityPopupButton.Action action)
    {
        switch (action)
        {
            case MapCityPopupButton.Action.Cancel:
                pop.Hide();
                break;
            case MapCityPopupButton.Action.Next:
                // Next and Previous only spin their own button twice around the X axis in 0.2
                // seconds, with no change to the selection.
                ALTEVEL.Tween.Create(MapCityPopupButton.bt_next.transform, ALTEVEL.TweenParam.Rotation, 0.2f).Range(Vector3.zero, Vector3.right * 720f).LerpMode(ALTEVEL.TweenMode.SlowStartEnd).Start();
                break;
            case MapCityPopupButton.Action.Previous:
                ALTEVEL.Tween.Create(MapCityPopupButton.bt_prev.transform, ALTEVEL.TweenParam.Rotation, 0.2f).Range(Vector3.zero, Vector3.right * 720f).LerpMode(ALTEVEL.TweenMode.SlowStartEnd).Start();
                break;
            case MapCityPopupButton.Action.Go:
                pop.Hide();
                // Rooms without a case here, such as None and Heroes, only close the popup.
                switch (this.currentRoom)
                {
                    case MapCityItemUI.Action.Blacksmith:
                        ALTEVEL.Utils.LoadLevelAsync("Blacksmith", true);
                        break;
                    case MapCityItemUI.Action.Mercenaries:
                        ALTEVEL.Utils.LoadLevelAsync("ShopUnits", true);
                        break;
                    case MapCityItemUI.Action.Shop:
                        // Only the Shop room sets this static SceneShop flag, and it does so
                        // before the load starts.
                        SceneShop.showConsumablesFirst = true;
                        ALTEVEL.Utils.LoadLevelAsync("Shop", true);
                        break;
                    case MapCityItemUI.Action.Temple:
                        ALTEVEL.Utils.LoadLevelAsync("Temple", true);
                        break;
                    case MapCityItemUI.Action.Training:
                        ALTEVEL.Utils.LoadLevelAsync("Training", true);
                        break;
                    case MapCityItemUI.Action.Vault:
                        ALTEVEL.Utils.LoadLevelAsync("Vault", true);
                        break;
                    case MapCityItemUI.Action.Lottery:
                        ALTEVEL.Utils.LoadLevelAsync("Lottery", true);
                        break;
                }
                break;
        }
    }
}
