/*
 * Controls the blacksmith scene. It has a craft mode, which lists learned schematics, and a learn
 * mode, which shows grids of learned and unlearned schematics; a splash-overlay callback switches
 * between them. Enter loads the schematic data through the unified request and splits the
 * schematics into learned (itemsL) and unlearned (itemsUL) lists. These lists feed three scroll
 * views through the count and row delegates set in Start. ButtonClick dispatches all popups and
 * server calls for crafting, leveling up, learning, deleting and adding slots. Each response
 * handler updates the local gems, gold, lists and labels without fetching the data again. Item and
 * info widgets reach this scene through self and read data, SlotsCount and IsLearned.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SceneBlacksmith : Chamber
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; widgets use it to reach the scene.
    /// </summary>
    public static SceneBlacksmith self;

    #region Inspector properties
    public GameObject craft;
    public GameObject schematics;

    public AEScrollViewHandler scrollViewLearnedSchematics;
    public AEScrollViewHandler scrollViewULSchem;
    public AEScrollViewHandler scrollViewLSchem;

    public TMPro.TextMeshPro lb_title;
    public TMPro.TextMeshPro lb_bs_lvl_slots_count;
    public Color c_bs_lvl_and_slots_bar;

    public BlacksmithButton bt_lvl_up;
    public BlacksmithButton bt_add_slots;

    public tk2dBaseSprite top_icon;

    public TMPro.TextMeshPro lb_add_schem_slot_cost;
    public TMPro.TextMeshPro lb_player_lvl_to_bs_lvl_up;
    public TMPro.TextMeshPro lb_pop_bs_up_price;
    #endregion


    #region Private properties

    /// <summary>
    /// Null from the start of Enter until the load callback runs. Most members read it without a
    /// null check, so they must only run after loading.
    /// </summary>
    public RequestBlacksmithSchematics.Data data;
    /// <summary>
    /// Holds the craft response until on_craft_complete consumes it and resets it to null.
    /// </summary>
    RequestBlacksmithCraft.Data craftData;

    /// <summary>
    /// Each grid row prefab must have at least this many children, each with a
    /// BlacksmithSchematicsUIItem.
    /// </summary>
    static readonly int itemsPerRow = 5;
     
    List<InventoryItemInfo> itemsL = new List<InventoryItemInfo>();
    List<InventoryItemInfo> itemsUL = new List<InventoryItemInfo>();
    /// <summary>
    /// True in craft mode, false in learn mode. It decides what the splash toggle and the top-menu
    /// back action do.
    /// </summary>
    bool craftOrLearn = true;
    #endregion


    #region propertys


    /// <summary>
    /// Number of learn slots. It comes from the loaded data and is replaced after slots are bought.
    /// Cells with an index above it show as locked.
    /// </summary>
    public int SlotsCount { get; private set; }
    #endregion

    #region base functions implementation
    protected override void Awake() {
        base.Awake();
        self = this;
    }

    protected override void Start() {
        base.Start();

        #region setting scrolls functions

        scrollViewLearnedSchematics.del_ItemsCount = ItemsCount;
        scrollViewLearnedSchematics.del_SetItemAtRow = SetItemAtRow;

        scrollViewLSchem.del_ItemsCount = LItemsCount;
        scrollViewLSchem.del_SetItemAtRow = LSetItemAtRow;


        scrollViewULSchem.del_ItemsCount = ULItemsCount;
        scrollViewULSchem.del_SetItemAtRow = ULSetItemAtRow;
        #endregion

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        self = null;
    }

    /// <summary>
    /// Lists and data are reset before the asynchronous load, so re-entering the scene does not add
    /// the schematics a second time.
    /// </summary>
    protected override void Enter() {
        itemsL.Clear ();
        itemsUL.Clear ();
        data = null;

        craftOrLearn = true;
        bt_add_slots.gameObject.SetActive (false);
        craft.SetActive (true);
        schematics.SetActive (true);

        // With empty lists, ItemsCount returns 1, so only the index-0 cell is shown until the data
        // arrives.
        scrollViewLearnedSchematics.ReloadData();


        // Back from craft mode leaves the scene. Back from learn mode fires GoCraftSchematics,
        // which starts the splash that switches back to craft mode.
        AETopMenu.OnLeaveSceneDelegated = () => {
            if (craftOrLearn)
                ALTEVEL.Utils.LoadLastLevel();
            else
                ButtonClick(BlacksmithButton.Action.GoCraftSchematics);
        };

        // Subscribed here and removed in Exit, so the toggle only runs while the scene is active.
        SplashOverlay.self.OnSplashFull += on_splash_scree_toogle;

        AETopMenu.self.RequestData ((finilize) => {
            ALTEVEL.UnifiedRequest.Instance.AppendRequest (ALTEVEL.RequestMode.BlacksmithSchemas);
            ALTEVEL.UnifiedRequest.Instance.Send ((data) => {
                // base.Enter runs only once the schematic data has arrived.
                base.Enter ();
                this.data = data.BlacksmithSchemas;
                update_bs_lvl_label ();
                lb_add_schem_slot_cost.text = this.data.costAddSlotsGems.ToString ();

                SlotsCount = this.data.schemSlotsCount;
                // Missing lists are replaced by empty ones, so the later Find and foreach calls
                // have something to work on.
                if (this.data.schemas == null)
                    this.data.schemas = new InventoryItemInfoList ();

                if (this.data.bsUpCost == null)
                    this.data.bsUpCost = new BSPriceForLevelList ();
                
                if (this.data.craftMats == null)
                    this.data.craftMats = new MaterialIDCountList ();

                foreach (InventoryItemInfo schem in this.data.schemas) {
                    // Forcing the count to 1 keeps the count label in the grid cells empty,
                    // because the label shows only counts above 1.
                    schem.itemCount = 1;
                    (schem.isLearned ? itemsL : itemsUL).Add (schem);
                }

                object tmp = BlacksmithCraftAnimation.Instance;
                // The scene starts in craft mode: the schematic grids are hidden and only the
                // learned list is shown.
                schematics.gameObject.SetActive (false);
                scrollViewLearnedSchematics.ReloadData();
                finilize();

                // The tutorial resumes here, except at step State_07_033.
                if (!TutorialManager.Instance.TutorialComplete && TutorialManager.Instance.CurrentStep != TutorialStep.State_07_033)
                    TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.CurrentStep);
            });
        });    
    }

    protected override void Exit() {
        BlacksmithCraftAnimation.Destroy();
        SplashOverlay.self.OnSplashFull -= on_splash_scree_toogle;

        base.Exit();
    }

    /// <summary>
    /// For each material of the item in the craft popup, subtracts the required ccount from the
    /// local craftMats entry. Entries are matched by comparing the material Id as a string. Each
    /// material is expected to have an entry.
    /// </summary>
    void removeCraftedEssences() {

        foreach (InventoryItemInfo matItm in BlacksmithPopupCraft.self.CraftItem.items) {
            InventoryItemInfo item = matItm;
            MaterialIDCount mat = data.craftMats.Find((i) => {
                return i.id.Equals(item.Id.ToString());
            });

            mat.count -= item.ccount;
        }
    }

    #region learned scroll engine functions

	#region learned scroll view functions

    /// <summary>
    /// Price of the next blacksmith level: the bsUpCost entry whose level is bsLevel + 1. For
    /// example, bsLevel 4 looks up level 5.
    /// </summary>
    int CostBSUpgrade {
        get {
            return data.bsUpCost.Find((obj) => { return obj.level == data.bsLevel + 1;}).price;
        }
	}
	#endregion

    /// <summary>
    /// One row more than the learned count. Row 0 gets a null item and row n shows itemsL[n - 1].
    /// </summary>
    int ItemsCount() {
        return itemsL.Count + 1;
    }

    void SetItemAtRow(GameObject obj, int index) {
        obj.GetComponent<BlacksmithCollectionUI>().SetItem(index == 0 ? null : itemsL[index - 1], index);
    }

    #endregion

    #region locked scroll view functions



    /// <summary>
    /// SlotsCount / itemsPerRow is integer division before CeilToInt, so 12 slots give 2 + 1 = 3
    /// rows, and 14 slots also give 3. There are never fewer than 3 rows.
    /// </summary>
    int LItemsCount() {
        return Mathf.Max(3, Mathf.CeilToInt(SlotsCount / itemsPerRow) + 1);
    }

    /// <summary>
    /// Fills the five cells of one row. The cell at position ind gets the 1-based index ind + 1, so
    /// cells beyond SlotsCount show as locked. For example, row 1, child 2 gives ind 7 and index 8.
    /// </summary>
    void LSetItemAtRow(GameObject obj, int index) {
        for (int i = 0; i < itemsPerRow; i++) {
            int ind = index * itemsPerRow + i;
            obj.transform.GetChild(i).GetComponent<BlacksmithSchematicsUIItem>().SetItem(ind < itemsL.Count ? itemsL[ind] : null, ind + 1);
        }
    }
    #endregion

    #region unlock scrollview functions

    /// <summary>
    /// Float division rounds up. For example, 7 unlearned items give ceil(1.4) = 2, which is raised
    /// to the minimum of 3 rows.
    /// </summary>
    int ULItemsCount() {
        return Mathf.Max(3, Mathf.CeilToInt(itemsUL.Count / (float)itemsPerRow));
    }

    void ULSetItemAtRow(GameObject obj, int index) {
        for (int i = 0; i < itemsPerRow; i++) {
            int ind = index * itemsPerRow + i;
            // Unlearned cells get negative indexes -(ind + 1). These never match a learned cell or
            // the reserved 0, and while SlotsCount is not negative they never count as locked.
            obj.transform.GetChild(i).GetComponent<BlacksmithSchematicsUIItem>().SetItem(ind < itemsUL.Count ? itemsUL[ind] : null, -(ind + 1));
        }
    }
    #endregion

    #endregion

    #region delegates
    /// <summary>
    /// Rebuilds all three scroll views from the current lists.
    /// </summary>
    void pop_currency_converter_on_did_hide() {
        scrollViewLearnedSchematics.ReloadData();
        scrollViewLSchem.ReloadData();
        scrollViewULSchem.ReloadData();
    }
    #endregion

    #region requests
    void pop_blacksmith_updt_on_will_show () {
		lb_pop_bs_up_price.text = CostBSUpgrade.ToString ();
    }

    /// <summary>
    /// Runs when the splash fully covers the screen and flips the mode set by craftOrLearn. Going
    /// to learn mode shows the slot counter and the grids and clears the selection. Going back
    /// shows the level label and the learned list.
    /// </summary>
    void on_splash_scree_toogle() {

        if (craftOrLearn) {
            lb_title.text = LocalLang.findTextWithStringId("bs_lb_title2");
            top_icon.SetSprite("a015");
            update_slots_label();

            bt_add_slots.gameObject.SetActive(true);
            craft.SetActive(false);
            schematics.SetActive(true);
            scrollViewLSchem.ReloadData();
            scrollViewULSchem.ReloadData();
            // Setting 0 also clears the info panel through the SelectedIndex setter.
            BlacksmithSchematicsUIItem.SelectedIndex = 0;
            craftOrLearn = false;
        }
        else {
            lb_title.text = LocalLang.findTextWithStringId("bs_lb_title1");
            top_icon.SetSprite("a018");
            update_bs_lvl_label();
            
            bt_add_slots.gameObject.SetActive(false);
            craftOrLearn = true;
            craft.SetActive(true);
            schematics.SetActive(false);
            scrollViewLearnedSchematics.ReloadData();
        }
    }

    /// <summary>
    /// Called after the craft animation has had time to finish. It stops and hides the animation,
    /// then consumes craftData. When the response has items, only the first one is added to the
    /// equipment and shown. The crafted materials are subtracted and the craft cost is taken from
    /// the local gem count.
    /// </summary>
    bool on_craft_complete() {
        BlacksmithCraftAnimation.Instance.spine_anim.loop = false;
        BlacksmithCraftAnimation.Instance.spine_anim.AnimationName = string.Empty;
        BlacksmithCraftAnimation.Instance.gameObject.SetActive(false);

        print(craftData);
        InventoryItemInfoList items = craftData.items;
        craftData = null;

        // An empty craft result only stops the animation; no gems or materials are deducted.
        if (items.Count != 0) {

            NewEquipmentManager.Instance.AddEqupimentItems(
                new InventoryItemInfo[] {
					items[0] 
                }
            );

            AEItemReceivedPopup.ShowItem(items[0]);
            removeCraftedEssences();
            AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - BlacksmithPopupCraft.self.CraftItem.costCraft, true);

            GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", BlacksmithPopupCraft.self.CraftItem.itemID, BlacksmithPopupCraft.self.CraftItem.costCraft);
            GoogleAnaliticsComponent.Instance.LogEvent("craft", BlacksmithPopupCraft.self.CraftItem.itemID, items[0].itemID, 0);
            GA.FirstPurchaseForGemsAndAfterGemsPurchase(BlacksmithPopupCraft.self.CraftItem.itemID, BlacksmithPopupCraft.self.CraftItem.costCraft);
            scrollViewLearnedSchematics.ReloadData();
        }

		return false;
    }

    void update_slots_label() {
        // Shows "learned/slots", for example 3/10, with the slash drawn in c_bs_lvl_and_slots_bar.
        lb_bs_lvl_slots_count.text = itemsL.Count + "<" + ALTEVEL.Utils.ColorToHex(c_bs_lvl_and_slots_bar) + ">/</color>" + SlotsCount;
        lb_bs_lvl_slots_count.transform.localPosition = new Vector3(8.5f, 0, -0.01f);
    }

    void update_bs_lvl_label() {
        // Shows "LVL n" in the same label, moved to a different x position than the slot counter.
        lb_bs_lvl_slots_count.text =  "<" + ALTEVEL.Utils.ColorToHex(c_bs_lvl_and_slots_bar) + ">LVL</color> " + data.bsLevel;
        lb_bs_lvl_slots_count.transform.localPosition = new Vector3(9.8f, 0, -0.01f);
    }


    #region learn schematic functions
    /// <summary>
    /// Moves the info panel's CurrentItem from the unlearned list to the learned one. That item
    /// must still be the one sent in the learn request. Gems are reduced locally by the learn cost,
    /// and the selection is cleared afterwards.
    /// </summary>
    void response_learn_schematic(ALTEVEL.UnifiedRequest.Output data) {
        AESoundManager.Instance.PlaySFX("tap_learn");
        AESoundManager.Instance.PlaySFX("buy_with_gems");
        AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - this.data.costLearnSchematicGems, true);
        GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "service_learn_schematic", this.data.costLearnSchematicGems);

        itemsL.Add (BlacksmithSchematicsInfo.self.CurrentItem);
        itemsUL.Remove (BlacksmithSchematicsInfo.self.CurrentItem);

        scrollViewLSchem.ReloadData();
        scrollViewULSchem.ReloadData();
        BlacksmithSchematicsUIItem.SelectedIndex = 0;
        update_slots_label();
        
        GA.FirstPurchaseForGemsAndAfterGemsPurchase("service_learn_schematic", this.data.costLearnSchematicGems);
    }
    #endregion


    #region update blacksmith functions
    /// <summary>
    /// Acts only when the request status is Received. Gold is deducted before bsLevel is
    /// incremented, because CostBSUpgrade looks up bsLevel + 1. Reversing these two steps would
    /// charge the price of the level after the new one.
    /// </summary>
    void response_update_blacksmith(SagaRequest request) {
        if(request.status == SagaRequest.Status.Received) {
            AETopMenuGold.self.UpdateGold(AETopMenuGold.self.Gold - CostBSUpgrade, true);
            data.bsLevel ++;
            update_bs_lvl_label();
        }
    }
    #endregion

    #region add schematic slots functions

    void response_add_schematic_slots(ALTEVEL.UnifiedRequest.Output data) {
        AESoundManager.Instance.PlaySFX("schematic_open");
        AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - this.data.costAddSlotsGems, true);
        GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "service_expansion_library", this.data.costAddSlotsGems);
        // The new slot total is taken from the server response, not computed locally.
        SlotsCount = data.BlacksmithAddSlots.SlotsCount;
        update_slots_label();
        scrollViewLSchem.ReloadData();
        GA.FirstPurchaseForGemsAndAfterGemsPurchase("service_expansion_library", this.data.costAddSlotsGems);
    }

    #endregion

    /// <summary>
    /// Removes the deleted schematic from the learned list, clears the selection and refreshes the
    /// grid and the counter.
    /// </summary>
    void response_delete_schematic(ALTEVEL.UnifiedRequest.Output data) {
        GoogleAnaliticsComponent.Instance.LogEvent("schematic", "scrap", BlacksmithSchematicsInfo.self.CurrentItem.itemID, 0);
        AESoundManager.Instance.PlaySFX("tap_scrap");
        itemsL.Remove (BlacksmithSchematicsInfo.self.CurrentItem);
        BlacksmithSchematicsUIItem.SelectedIndex = 0;
        scrollViewLSchem.ReloadData();
        update_slots_label();   
    }

    /// <summary>
    /// Returns false when the material has no entry in craftMats. Otherwise it checks that the
    /// owned count covers ccount.
    /// </summary>
    public bool HasMaterialForCraft(InventoryItemInfo matItem) {
        MaterialIDCount mat = data.craftMats.Find((i) => {
            return i.id.Equals(matItem.Id.ToString());
        });

        return mat != null ? mat.count >= matItem.ccount : false;
    }

    /// <summary>
    /// Returns 0 for a material that has no entry in craftMats.
    /// </summary>
    public int MaterialCount(InventoryItemInfo matItem) {
        MaterialIDCount mat = data.craftMats.Find((i) => {
            return i.id.Equals(matItem.Id.ToString());
        });

        return mat == null ? 0 : mat.count;
    }


    /// <summary>
    /// Compares by Id string against the learned list only.
    /// </summary>
    public bool IsLearned(string itemID) {
        return itemsL.Find((obj) => { return obj.Id.ToString().Equals(itemID);}) != null;
    }

    #endregion

    #region public functions
    /// <summary>
    /// Central handler for every BlacksmithButton action. It shows or hides popups by their ids and
    /// sends the matching server requests.
    /// </summary>
    public void ButtonClick (BlacksmithButton.Action action)
    {
        switch (action)
        {
            #region CraftConfirmation
            case BlacksmithButton.Action.CancelCraft:
                AEPopup.GetPopUpByID("craft").Hide();
                break;
            case BlacksmithButton.Action.Craft:
                AEPopup.GetPopUpByID("craft").Hide();
                // The craft animation loops from the moment the request starts.
                BlacksmithCraftAnimation.Instance.gameObject.SetActive(true);
                BlacksmithCraftAnimation.Instance.spine_anim.loop = true;
                BlacksmithCraftAnimation.Instance.spine_anim.AnimationName = "animation6";
                long startAnim = ALTEVEL.Utils.Miliseconds;

                ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.BlacksmithCraft);
                ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
                ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.CraftItemID, BlacksmithPopupCraft.self.CraftItem.Id.ToString());
                // Clears the overlay bit so this request shows no splash.
                ALTEVEL.UnifiedRequest.Instance.Options &= ~SagaRequest.Options.OverlayMask; // do not show splash
                ALTEVEL.UnifiedRequest.Instance.Send((data) => {
                    craftData = data.BlacksmithCraftItems;
                    float endAnim = ALTEVEL.Utils.Miliseconds - startAnim;
                    // The animation duration is in seconds and is converted to milliseconds. For
                    // example, if the response arrives after 400 ms and the animation lasts 1500
                    // ms, on_craft_complete runs after 1.1 s.
                    float fullAnimTime = BlacksmithCraftAnimation.Instance.spine_anim.state.GetCurrent(0).Animation.Duration * 1000;
                    ALTEVEL.Utils.print(" seconds  start-end: " + endAnim + " , full_anim_time: " + fullAnimTime);
                    if (endAnim < fullAnimTime) {
                        ALTEVEL.Utils.print(" --------->>> stop blacksmith anim in  " + (fullAnimTime - endAnim) + " ms!");
                        ALTEVEL.TweenEngine.Instance.InvokeDelayed(on_craft_complete, (fullAnimTime - endAnim) / 1000);
                    }
                    else
                        on_craft_complete();

                });
                break;
            #endregion
            #region Levelup
            case BlacksmithButton.Action.LevelUpBlackSmith:
                // Checks in order: blacksmith at max level, then player level not above blacksmith
                // level (the popup names playerLevel + 1 as the level required), then shows the
                // upgrade confirmation.
                if (data.bsLevel == (int)AETopMenu.self.Info.level_max)
                    AEPopup.GetPopUpByID("bs_max_level").Show();
                else if (data.playerLevel <= data.bsLevel) {
                    lb_player_lvl_to_bs_lvl_up.text = ALTEVEL.Utils.ReplaceStrings(LocalLang.findTextWithStringId("bs_low_lvl_lb_desc"), (data.playerLevel + 1).ToString());
                    AEPopup.GetPopUpByID("bs_low_level").Show();
                }
                else
                    AEPopup.GetPopUpByID("up-blacksmith").Show();
                break;
            case BlacksmithButton.Action.CancelUpgradeBlacksmith:
                AEPopup.GetPopUpByID("up-blacksmith").Hide();
                break;
            case BlacksmithButton.Action.UpgradeBlacksmith:
                AEPopup.GetPopUpByID("up-blacksmith").Hide();
                ALTEVEL.Utils.print("CostBSUpgrade : " + CostBSUpgrade);
                // Gold is checked locally. If it is not enough, nothing more happens.
                if (CostBSUpgrade <= AETopMenuGold.self.Gold)
                    RequestBlacksmithLevelUp.New (PlayerInfo.sharedInstance.playerId.ToString (), new RequestFinishedDelegate(response_update_blacksmith), null);
                break;
            case BlacksmithButton.Action.DismissBSLowLevel:
                AEPopup.GetPopUpByID("bs_low_level").Hide();
                break;
            #endregion
            #region Change Mode
            case BlacksmithButton.Action.GoUnlearnedSchematics:
            case BlacksmithButton.Action.GoCraftSchematics:
                // Both actions only start the splash. The switch itself happens in
                // on_splash_scree_toogle, which flips the mode set by craftOrLearn.
                SplashOverlay.self.Splash(0.5f);
                break;
            #endregion
            #region Learn Schematic
            case BlacksmithButton.Action.LearnSchematic:
                BlacksmithPopupAddSchematic.self.ShowItem(BlacksmithSchematicsInfo.self.CurrentItem);
                break;
            case BlacksmithButton.Action.DoLearn:
                AEPopup.GetPopUpByID("add_schematic").Hide();

                // Checks gems first, then whether a learn slot is free. When all slots are full,
                // it opens the add-slots popup instead of learning.
                if (AETopMenuGems.self.Gems < self.data.costLearnSchematicGems)
                    AENoFunds.self.Show(AENoFunds.Mode.Gems);
                else if (itemsL.Count < SlotsCount) {
                    ALTEVEL.Utils.print(" LEARN SCHEMATIC pid : " + PlayerInfo.sharedInstance.playerId + " LEARN SCHEMATIC iid : " + BlacksmithSchematicsInfo.self.CurrentItem.Id);
                    ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.BlacksmithLearnSchema);
                    ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
                    ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.CraftItemID, BlacksmithSchematicsInfo.self.CurrentItem.Id.ToString());
                    ALTEVEL.UnifiedRequest.Instance.Send(response_learn_schematic);
                }
                else
                    ButtonClick(BlacksmithButton.Action.AddSlots);
                break;
            case BlacksmithButton.Action.CancelLearn:
                AEPopup.GetPopUpByID("add_schematic").Hide();
                break;
            #endregion
            #region Remove Schematic
            case BlacksmithButton.Action.RemoveSchematic:
                BlacksmithPopupRemoveSchematic.self.ShowItem(BlacksmithSchematicsInfo.self.CurrentItem);
                break;
            case BlacksmithButton.Action.DoRemoveSchematic: {
                    AEPopup.GetPopUpByID("remove_schematic").Hide();
                    ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.BlacksmithRemoveSchema);
                    ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
                    ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.CraftItemID, BlacksmithSchematicsInfo.self.CurrentItem.Id.ToString());
                    ALTEVEL.UnifiedRequest.Instance.Send(response_delete_schematic);
                    break;
                }
            case BlacksmithButton.Action.CancelRemoveSchematic:
                AEPopup.GetPopUpByID("remove_schematic").Hide();
                break;
            #endregion
            #region Add Learn Schematic Slots
            case BlacksmithButton.Action.AddSlots:
                AEPopup.GetPopUpByID("add_schematic_slots").Show();
                break;
            case BlacksmithButton.Action.DoAddSlots:
                AEPopup.GetPopUpByID("add_schematic_slots").Hide();

                // Gems are checked locally before the request is sent.
                if (data.costAddSlotsGems <= AETopMenuGems.self.Gems) {
                    ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
                    ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.BlacksmithAddSlots);
                    ALTEVEL.UnifiedRequest.Instance.Send(response_add_schematic_slots);

                } else
                    AENoFunds.self.Show(AENoFunds.Mode.Gems);
                break;
            case BlacksmithButton.Action.CancelAddSlots:
                AEPopup.GetPopUpByID("add_schematic_slots").Hide();
                break;
            #endregion
            #region  MaxBsLvlForPlayer
            case BlacksmithButton.Action.DismissBSMaxLevel:
                AEPopup.GetPopUpByID("bs_max_level").Hide();
                break;
            #endregion
        }
    }
    #endregion
}
