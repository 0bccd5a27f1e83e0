/*
 * Runs a tavern screen where the player's units are split into a squad (units whose Slot is not
 * EMPTY) and a roster of the rest. Roster units can be swapped into the squad. Enter resets all
 * state and fetches inventory and units in one request. It then splits the units, records each
 * squad unit's starting slot in iniUnits, and draws the squad row and a sorted roster grid through
 * the scroll view delegates wired in Start. Swap and ButtonClick change the lists or the sort
 * order and redraw. On leaving, the current squad slots are compared with iniUnits and a party
 * update is built only when they differ. TavernButton routes clicks to the static instance.
 */
using System;
using System.Collections.Generic;
using ALTEVEL;
using Saga.Common;
using Saga.Database.Entities;
using Saga.Security;
using TMPro;
using UnityEngine;

public class SceneTavern : Chamber
	{
        public AEScrollViewHandler scrollUnits;
        public TextMeshPro lb_filter_view;
        public TextMeshPro lb_placeholder;
        public BattleStatsCalculator bsCalc;
        public TavernUnitInfo unitInfoBox;
    public GameObject main, top_unit_info;
		public TavernUnitUI[] squadUI;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. TavernButton reaches the scene only through this
        /// field.
        /// </summary>
        public static SceneTavern self;
        /// <summary>
        /// Unit ID to slot as loaded from the server, compared against the squad when leaving.
        /// Dictionary.Add throws on a duplicate unit ID.
        /// </summary>
        Dictionary<string, Slots> iniUnits = new Dictionary<string, Slots>();
        /// <summary>
        /// nonsquad keeps the roster order that Swap depends on for reinsertion indices.
        /// nonsquad_filtered is the sorted copy the grid shows.
        /// </summary>
        UnitInfoList nonsquad = new UnitInfoList(), nonsquad_filtered = new UnitInfoList();
    UnitInfoList squad = new UnitInfoList();
    bool showUnitInfo;
    Filter filter;
        /// <summary>
        /// Cells per grid row. Every row object needs at least this many children, because
        /// SetItemsAtRow calls GetChild(i) for each i below it.
        /// </summary>
        int unitPerRow = 4;
        enum Filter { LevelDown, LevelUp, TierDown, TierUp, }

        protected override void Awake()
            {
            base.Awake();
            self = this;
            }

        protected override void Start()
            {
            base.Start();
            // The scroll view asks for the row count and for each row's contents through these two
            // delegates.
            scrollUnits.del_ItemsCount = ItemsCount;
            scrollUnits.del_SetItemAtRow = SetItemsAtRow;
            }

        protected override void Enter()
            {
        
            // Without clearing, a second Enter would add the same unit IDs to iniUnits again and
            // throw.
            iniUnits.Clear();
        squad.Clear();
            nonsquad.Clear();
            nonsquad_filtered.Clear();

            showUnitInfo = false;

            filter = Filter.LevelDown;
            UpdateFilterText();
            main.SetActive(true);
            top_unit_info.SetActive(false);
            // Subscribed on every Enter. Exit removes it so the handler does not pile up across
            // visits.
            SplashOverlay.self.OnSplashFull += splash_change;
            lb_placeholder.gameObject.SetActive(true);
            unitInfoBox.gameObject.SetActive(false);
            AEUnitInfo.self.gameObject.SetActive(false);  

            AETopMenu.OnLeaveSceneDelegated = () =>
            {
            // While the detail view is open, leaving requests a splash instead. showUnitInfo is
            // flipped only by splash_change, which is subscribed to the overlay's OnSplashFull
            // event.
            if (showUnitInfo)
            {
                    SplashOverlay.self.Splash(.5f);
                    return;
            }
      
                Dictionary<string, Slots> cur = new Dictionary<string, Slots>();  
                
                for(int i = 0; i < squad.Count; i++)
                {
                    // Add throws if two squad entries share a unit ID.
                    cur.Add(squad[i].UnitID, squad[i].Slot);
                }

                var isChanged = false;
                // Example: loaded A:Front, B:second slot; after C replaces B, both counts are 2
                // but cur lacks B, so the loop marks a change.
                if(cur.Count != iniUnits.Count){
                    isChanged = true;
                }
                else
                {
                    foreach(var u in iniUnits){
                        if(!cur.ContainsKey(u.Key) || cur[u.Key] != u.Value)
                        {
                            isChanged = true;
                            break;
                        }
                    }
                }

                if(isChanged)
                {
                    var uref_list = new UnitRefList();
                    foreach(var u in cur)
                    {
                        var uref = new UnitRef();
                        uref.unitID = u.Key;
                        uref.Slot = u.Value;
                        uref_list.Add(uref);
                    }
                    UnifiedRequest.Instance.AppendRequest(RequestMode.TavernUpdateParty);
                    UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
                    UnifiedRequest.Instance.AppendInputField(InputParam.SquadSlots, uref_list);

                    // Only a return to Adventures sends the update and waits for the reply before
                    // loading. Otherwise the appended request is left queued and the last level
                    // loads at once.
                    if (Utils.BackScene().Equals("Adventures"))
                    {
                        UnifiedRequest.Instance.Send( (UnifiedRequest.Output data) =>
                                                     {
                            Utils.LoadLastLevel();
                        } );
                    }
                    else
                    {
                        Utils.LoadLastLevel();
                    }
                }
                else
                {
                    Utils.LoadLastLevel();
                }
        };
            AETopMenu.self.RequestData( (ALTEVEL.voidEmpty finilize) =>
                                       {
            // Both inventory and units come back in a single response.
            ALTEVEL.UnifiedRequest.Instance.AppendRequest(RequestMode.PlayerInventory, RequestMode.PlayerUnits);
            ALTEVEL.UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
            ALTEVEL.UnifiedRequest.Instance.Send( (ALTEVEL.UnifiedRequest.Output data) =>
                                            {
                
                InventoryItemInfoList allItems = data.Inventory.items;
                AEUnitInfo.self.SetEquipItems(allItems);

                RequestPlayerUnits.PlayerUnitsResult units_result = data.PlayerUnits;
                
                // Equipment is attached to units before they are split, so both lists hold
                // equipped units.
                Utils.SetUnitsEquipment(units_result.units, allItems);
                
                foreach (UnitInfo unit in units_result.units){
                    Utils.print("unit.Slot : " + unit.Slot);

                    if (unit.Slot != Slots.EMPTY)
                    {
                        squad.Add(unit);
                        iniUnits.Add(unit.UnitID, unit.Slot);
                    }
                    else
                    {
                        nonsquad.Add(unit);
                    }
                }

                // The drag tooltip appears once, and only when at least one roster unit exists and
                // the pref flag is still unset.
                if(!(nonsquad.Count == 0 || UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_tavern_dnd)))
                {
                    TutorialBehaviour.self.ShowTavernTooltip();
                    UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_tavern_dnd, true);
                }

                                                RefreshSquad();
                                                apply_filters_and_show();

                TavernUnitUI.Selected = 0;
                // base.Enter and finilize run only after the response arrives, so the scene counts
                // as entered only once its lists are filled.
                base.Enter();
                                                finilize();
                                            } );
        } );
    }

        protected override void Exit()
            {           
            SplashOverlay.self.OnSplashFull -= splash_change;
            base.Exit();
            }

        protected override void OnDestroy()
            {
            base.OnDestroy();
            self = null;
            }

    void apply_filters_and_show()
    {
            UnitInfo selected = null;
            string selected_id = (selected == null) ? null : selected.UnitID;

            // The roster is copied so sorting never reorders nonsquad, whose indices Swap
            // reinserts by.
            nonsquad_filtered.Clear();
            foreach (UnitInfo ui in nonsquad)
            {
            nonsquad_filtered.Add(ui);
        }

            if (filter == Filter.TierDown || filter == Filter.TierUp)
            {
            // TierDown sorts by ascending numeric Tier and TierUp by descending. For tiers 1, 3,
            // 2, TierDown gives 1, 2, 3. List.Sort is unstable, so equal tiers may change order.
            nonsquad_filtered.Sort(delegate (UnitInfo x, UnitInfo y)
                                   {
                int tx = (int)x.Tier;
                int ty = (int)y.Tier;
                if (tx < ty)
                {
                    return (filter == Filter.TierDown) ? -1 : 1;
                }
                else if (tx > ty)
                {
                    return (filter == Filter.TierDown) ? 1 : -1;
                }
                return 0;
            } );
        }
            if (filter == Filter.LevelDown || filter == Filter.LevelUp)
            {
            // LevelDown sorts by descending Level and LevelUp by ascending. For levels 5, 12, 8,
            // LevelDown gives 12, 8, 5.
            nonsquad_filtered.Sort(delegate (UnitInfo x, UnitInfo y)
                                   {
                if(x.Level != y.Level)
                {
                    if(x.Level < y.Level)
                    {
                        return (filter == Filter.LevelDown) ? 1 : -1;
                    }
                    else if(x.Level > y.Level){
                        return (filter == Filter.LevelDown) ? -1 : 1;
                    }                
                }
                return 0;

            } );
        }

            scrollUnits.ReloadData();
    }

    void splash_change()
    {
        // Flips on every full splash. The detail view and the main view are never active together.
        showUnitInfo = !showUnitInfo;
            if (showUnitInfo)
            {
                // The detail view gets a one-unit list holding the unit currently in unitInfoBox,
                // shown at index 0.
                BattleSlots list = new BattleSlots();
                list.Add(unitInfoBox.unit);
                AEUnitInfo.self.SetUnitsInfo(list,0);

                AEUnitInfo.self.gameObject.SetActive(true);
                AEUnitInfo.self.ShowUnitAtIndex(0);

                main.SetActive(false);
                top_unit_info.SetActive(true);
            }
            else
            {
                AEUnitInfo.self.gameObject.SetActive(false);
                       
            main.SetActive(true);
            top_unit_info.SetActive(false);
        }
    }

        int ItemsCount()
            {
            // Rows are the unit count divided by unitPerRow, rounded up, with at least 4 rows. For
            // 9 units, ceil(2.25)=3, raised to 4 rows. For 17 units, 5 rows.
            return Mathf.Max(4, Mathf.CeilToInt( (float)nonsquad_filtered.Count /  unitPerRow ));
            }

        void SetItemsAtRow(GameObject obj, int index)
            {
            for (int i = 0; i < unitPerRow; i++)
            {
                // Flat roster index. Row 2, cell 1 gives 2*4+1 = 9.
                int id = index * unitPerRow + i;

                TavernUnitUI unit = obj.transform.GetChild(i).GetComponent<TavernUnitUI>();
                // Cells past the end get null. Roster cells get the negative value -(id+1), so id
                // 9 becomes -10. RefreshSquad passes positive 1-based positions instead.
                unit.SetUnit( (id < nonsquad_filtered.Count) ? nonsquad_filtered[id] : null, (unit.squadMember) ? (index + 1) : - (id+1));
            }
            }

        void RefreshSquad()
            {
            for (int i = 0; i < squadUI.Length; i++)
            {
                // Squad cells beyond the squad's size are cleared with null.
                squadUI[i].SetUnit((i < squad.Count) ? squad[i] : null, i + 1);
            }
            }

        void UpdateFilterText()
            {
            switch (filter)
            {
                case Filter.LevelDown:  lb_filter_view.text = LocalLang.findTextWithStringId("txt_party_sort_level_hl"); break;
                case Filter.LevelUp:  lb_filter_view.text = LocalLang.findTextWithStringId("txt_party_sort_level_lh"); break;
                case Filter.TierDown: lb_filter_view.text = LocalLang.findTextWithStringId("txt_party_sort_tier_hl"); break;
                case Filter.TierUp: lb_filter_view.text = LocalLang.findTextWithStringId("txt_party_sort_tier_lh"); break;
            }
            }

    public void Swap(UnitInfo squadUnit, UnitInfo rosterUnit)
    {
        Utils.print("squadUnit : " + squadUnit);
        Utils.print("rosterUnit : " + rosterUnit);
        var iRoster = nonsquad.IndexOf(rosterUnit);
        var iSquad = squad.IndexOf(squadUnit);
        Utils.print("roster unit index : "+ iRoster + "squad unit index : "+ iSquad);
        // Both units found: the roster unit takes the squad unit's slot, and each unit lands at
        // the other's list position.
        if(iRoster >= 0 && iSquad >= 0)
        {
            rosterUnit.Slot = squadUnit.Slot;
            squadUnit.Slot = Slots.EMPTY;
            squad.Remove(squadUnit);
            nonsquad.Remove(rosterUnit);

            squad.Insert(iSquad, rosterUnit);
            nonsquad.Insert(iRoster, squadUnit);
        }
        else if (iSquad < 0)
        {
            // No squad unit given: the roster unit takes the first free slot. The slot value is
            // doubled, starting from Front, until no squad member holds it. With Front and
            // Front<<1 taken, it gets Front<<2.
            rosterUnit.Slot = Slots.Front;
            while (squad.Exists(u => u.Slot == rosterUnit.Slot)) rosterUnit.Slot = (Slots)((int)rosterUnit.Slot << 1);
            nonsquad.Remove(rosterUnit);
            squad.Add(rosterUnit);
        }
        else
        {
            // A squad unit cannot be removed without a replacement.
            Utils.print("Can't exclude unit from squad! Replace only!");
        }
        RefreshSquad();
        apply_filters_and_show();
        TavernUnitUI.Selected = 0;

        // After any swap the selection is reset and the info box is replaced by the placeholder.
        lb_placeholder.gameObject.SetActive(true);
            unitInfoBox.gameObject.SetActive(false);
    }

    public void ButtonClick(TavernButton.Action action)
    {
        switch (action)
        {
            case TavernButton.Action.UnitInfo:
                SplashOverlay.self.Splash(.5f);
                break;
            case TavernButton.Action.FilterNext:
                // Cycles through the four filters in declaration order, wrapping from TierUp back
                // to LevelDown.
                filter = (Filter) (((int) filter + 1) % System.Enum.GetValues(typeof(Filter)).Length);
                UpdateFilterText();
                apply_filters_and_show();
                    break;
            }
    }
}

/// <summary>
/// Forwards clicks through SceneTavern.self, so it works only while a SceneTavern exists.
/// </summary>
public class TavernButton : ALTEVEL.Button
    {
   public enum Action { UnitInfo, FilterNext}
   public Action action;

   protected override void OnClick()
       {
       base.OnClick();
       SceneTavern.self.ButtonClick(action);
       }
   }
