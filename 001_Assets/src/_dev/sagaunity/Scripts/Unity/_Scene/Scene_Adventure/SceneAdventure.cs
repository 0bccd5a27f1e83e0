/*
 * Runs the adventure and dungeon exploration screen. Enter reads the started quest id and the
 * dungeon flag from UserPrefs, then asks AETopMenu for data. In that callback requestTopMenuData
 * batches the inventory, party and enter-quest requests into the shared UnifiedRequest. Its reply
 * builds the encounter grid (on_quest_receive, then init_encounters) and the battle slots
 * (on_squad_receive). Many methods only append requests to the shared UnifiedRequest and depend on
 * a later Send or OnComplete to flush them, so the order of appends matters. iniStats keeps a
 * snapshot of encounter statuses so that only changed ones are sent, and a last-floor dungeon
 * countdown stored in UserPrefs is advanced from Update.
 */
using ALTEVEL;
using Saga.Common;
using Saga.Database.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene controller that derives from Chamber. Awake publishes the live instance through the static
/// self field and OnDestroy clears it again, so static helpers such as GetReceiveKeyIcon read the
/// current scene through self.
/// </summary>
public class SceneAdventures : Chamber
{
    /// <summary>
    /// Multiplier that turns floor.ticks into the milliseconds compared with Utils.Miliseconds. For
    /// example, 600 ticks give a timerLength of 600000 ms, which update_timer shows as 00:10:00.
    /// </summary>
    private const int ticksAmplifier = 1000;

    /// <summary>
    /// Prefab cloned once per DungeonQuest by init_encounters and parented under encsRoot.
    /// </summary>
    public QuestEncounterUI encounterSample;
    public Transform encsRoot;
    /// <summary>
    /// Both backgrounds are resized in on_quest_receive to the grid size plus a fixed padding (20
    /// for the first, 30 for the second).
    /// </summary>
    public tk2dSlicedSprite enc_bg1;
    public tk2dSlicedSprite enc_bg2;

    public tk2dBaseSprite quest_icon;
    /// <summary>
    /// Set in Awake and reset to null in OnDestroy. GetReceiveKeyIcon reads quest data through it
    /// rather than through this.
    /// </summary>
    public static SceneAdventures self = null;

    public TextMeshPro lb_qtitle;

    [HideInInspector]
    public InventoryItemInfoList lootItems = new InventoryItemInfoList();
    /// <summary>
    /// Countdown label. Enter hides it, and init_encounters shows it only while a last-floor
    /// dungeon timer is running.
    /// </summary>
    public TextMeshPro lb_qtimer;
    /// <summary>
    /// Second countdown label. update_timer writes the same text to it, but only while it is active
    /// in the hierarchy.
    /// </summary>
    public TextMeshPro lb_qpoptimer;
    public TextMeshPro lb_quest_dificulty;
    public TextMeshPro lb_quest_floor;

    public TextMeshPro lb_inv_count_max;

    public TextMeshPro lb_floor_clear_exp_earned;
    public TextMeshPro lb_floor_clear_exp_to_next_lvl;
    public TextMeshPro lb_qst_complete_not_clear_ttl;
    public SpriteRenderer icon_key_qst_complete_not_clear;

    public SpriteRenderer icon_key_descend;

    public Color c_lvl;

    /// <summary>
    /// Gets the skin sprite of each unit revealed from the claimed rewards, one unit at a time.
    /// </summary>
    public SpriteRenderer received_unit_icon;

    /// <summary>
    /// Used only to express the chest's world position in camera space for the gold fly-in
    /// animation.
    /// </summary>
    public Camera camMain;

    /// <summary>
    /// Live encounter views. After init_encounters, index i belongs to Floor.dungeonQuests[i], and
    /// GetEncounterByXY searches this list linearly.
    /// </summary>
    private List<QuestEncounterUI> _encs = new List<QuestEncounterUI>();

    /// <summary>
    /// Collects the current slot state back into the unit list and recalculates battle stats in
    /// UpdateSquadUI and on_squad_receive.
    /// </summary>
    public BattleStatsCalculator bsc;

    public GameObject top_adv;
    /// <summary>
    /// top_adv, top_info, encs and squad are switched on and off as a group by on_splash when
    /// moving between the grid and the unit info view.
    /// </summary>
    public GameObject top_info;
    public GameObject encs;
    public GameObject squad;

    /// <summary>
    /// Template cloned by coAnimateTrapImmunity over a trap encounter. The clone is destroyed 1.5
    /// seconds later.
    /// </summary>
    public SkeletonAnimation trap_immune_sample;

    /// <summary>
    /// Maps each encounter id string to its status as last synced: filled in by init_encounters and
    /// updated by UpdateQuestProgress. AddExperience and UpdateQuestProgress compare live statuses
    /// against it, and a duplicate id would make Add throw.
    /// </summary>
    private Dictionary<string, int> iniStats = new Dictionary<string, int>();

    /// <summary>
    /// One view per battle slot. UpdateSquadUI indexes it by slot index, so it needs at least as
    /// many entries as battleSlots.Count.
    /// </summary>
    public AdventureSquadUnit[] squadUnits;

    [HideInInspector]
    public RequestPlayerParty.PlayerPartyResult party;

    [HideInInspector]
    public RequestPlayerInventory.PlayerInventoryResult inventory;

    [HideInInspector]
    public bool trapApplied = false;

    [HideInInspector]
    public int expForFloor = 0;

    /// <summary>
    /// Built in on_squad_receive and rebuilt in every UpdateSquadUI. IsSquadAlive, SaveUnitsState
    /// and the unit info view all read it.
    /// </summary>
    private BattleSlots battleSlots;
    /// <summary>
    /// Grid height and width copied from Floor in on_quest_receive. They bound every neighbour
    /// lookup and position the cells, so they must be set before init_encounters runs.
    /// </summary>
    private int _rows;
    private int _cols;
    /// <summary>
    /// RefreshLevelPanel sets this to 0.2 seconds for animated refreshes and 0.01 otherwise.
    /// </summary>
    private float expAnimTime = 0.2f;

    //proterties
    public static string gaQuestEventCategory { get; private set; }
    /// <summary>
    /// The ga* values are filled in once quest data arrives in requestTopMenuData and serve as
    /// analytics category and labels for later events.
    /// </summary>
    public static string gaQuestFloorID { get; private set; }
    public static string gaQuestID { get; private set; }
    /// <summary>
    /// Highest unit level for Random adventures, 0 for every other quest.
    /// </summary>
    public static int gaMonsterLevel { get; private set; }


    #region ACCESS_TO_CUSTOM_QUEST+_TYPE_OF_QUEST
    /// <summary>
    /// The dungeon check comes first because on_quest_receive sets infoAdventure only for
    /// non-dungeon quests.
    /// </summary>
    private bool QuestIsRandom
    {
        get
        {
            if( isDungeon ) return false;
            return infoAdventure.Type == QuestType.Random;
        }
    }
    #endregion
    /// <summary>
    /// infoAdventure and infoDungeon: on_quest_receive fills only one of them, chosen by isDungeon.
    /// Most properties below branch on isDungeon for that reason.
    /// </summary>
    public RequestEnterAdventureInfo.RequestEnterAdventureInfoResult infoAdventure { get; private set; }
    public RequestEnterDungeonInfo.RequestEnterDungeonInfoResult infoDungeon { get; private set; }
    public string QuestID { get; private set; }
    /// <summary>
    /// Zero-based floor index. An adventure always reports floor 0.
    /// </summary>
    public int CurrentFloor
    {
        get { return isDungeon ? infoDungeon.currentFloor : 0; }
    }

    public DungeonFloor Floor
    {
        get { return isDungeon ? infoDungeon.floor : infoAdventure.adventureInfo.floor; }
    }

    /// <summary>
    /// True on the final zero-based dungeon floor. For example, with floorCount 3 it is true at
    /// currentFloor 2. Adventures always give false.
    /// </summary>
    public bool LastFloor
    {
        get
        {
            if( isDungeon )
            {
                return infoDungeon.currentFloor == (infoDungeon.floorCount - 1);
            }

            return false;
        }
    }

    /// <summary>
    /// Stamina charged to open one encounter. OpenEncounter and the Explore button check it, and
    /// Explore deducts it.
    /// </summary>
    public int StaminaCost { get { return isDungeon ? infoDungeon.stamina_cost : infoAdventure.stamina_cost; } }

    /// <summary>
    /// True as soon as any slot is alive. If there are no slots, or every slot is dead, it gives
    /// false.
    /// </summary>
    public bool IsSquadAlive
    {
        get
        {
            foreach( BattleSlotBase b in battleSlots )
            {
                if( b.Alive ) return true;
            }

            return false;
        }
    }

    /// <summary>
    /// True only inside a dungeon with non-zero floorExperience, on a floor that is not the last,
    /// when at least one mandatory encounter is Cleared. requestTopMenuData then subtracts
    /// floorExperience from the top menu.
    /// </summary>
    public bool DungeonStairsJustOpened
    {
        get
        {
            if( isDungeon )
            {
                if( infoDungeon.floorExperience != 0 )
                {
                    if( LastFloor ) return false;
                    for( int i = 0; i < infoDungeon.floor.dungeonQuests.Count; i++ )
                    {
                        DungeonQuest dq = infoDungeon.floor.dungeonQuests[i];
                        if( dq.status == QuestStatus.Cleared && dq.isMandatory ) return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Requires every encounter on the current floor to be Cleared, whether mandatory or not. An
    /// empty list gives true.
    /// </summary>
    public bool FloorCleared
    {
        get
        {
            var list = isDungeon
            ? infoDungeon.floor.dungeonQuests
            : infoAdventure.adventureInfo.floor.dungeonQuests;

            for( int i = 0; i < list.Count; ++i )
            {
                if( list[i].status != QuestStatus.Cleared )
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Read from UserPrefs in Enter. It decides which of infoDungeon or infoAdventure is valid.
    /// </summary>
    public bool isDungeon { get; private set; }

    /// <summary>
    /// Recomputed by init_encounters. It drives the first fast menu button and whether the level-up
    /// chain moves on to quest_complete_not_clear.
    /// </summary>
    public bool QuestComplete { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        SceneAdventures.self = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SceneAdventures.self = null;
    }

    protected override void Update()
    {
        base.Update();
        update_timer();
    }

    /// <summary>
    /// Resets per-visit state and subscribes popup handlers. base.Enter is not called here but
    /// later, inside the data callback of requestTopMenuData, once quest data exists.
    /// </summary>
    protected override void Enter()
    {
        timerStarted = -1;
        expForFloor = 0;
        needInventoryCheck = true;
        trapApplied = false;
        Teleported = false;
        leaveQuest = false;
        completeQuest = false;
        showUnitInfo = false;
        // Hidden so that the first on_splash toggle, which flips showUnitInfo from false, opens
        // the unit view.
        AEUnitInfo.self.gameObject.SetActive( false );

        lootItems.Clear();

        isDungeon = UserPrefs.GetBoolWithKey( UserPrefsKey.key_started_quest_is_dungeon );
        QuestID = UserPrefs.GetStringByKey( UserPrefsKey.key_started_quest_id );

        lb_qtimer.GetComponent<Renderer>().enabled = false;

        lb_quest_floor.gameObject.SetActive( isDungeon );

        // These subscriptions mirror the removals in Exit. Entering twice without an Exit in
        // between would attach each handler twice.
        AEPopup.GetPopUpByID( "alarm_end" ).OnWillShow += alarm_end_on_will_show;
        AEPopup.GetPopUpByID( "alarm_end" ).OnWillHide += alarm_end_on_will_hide;

        AEPopup.GetPopUpByID( "trap" ).OnDidHide += CheckKeyAndClaim;

        FastMenu.self.del_OnLeave += fast_menu_on_leave;
        // Each full-screen splash calls on_splash, which swaps between the grid view and the unit
        // info view.
        SplashOverlay.self.OnSplashFull += on_splash;

        Debug.Log( "SCENE ADVENTURE INIT isDungeon : " + isDungeon + " player id : " + PlayerInfo.sharedInstance.playerId + " quest id : " + QuestID + " timerEnded : " + UserPrefs.GetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended ) );

        // RequestData hands requestTopMenuData a finilize continuation. That continuation is
        // stored and called once init_encounters has settled rewards.
        AETopMenu.self.RequestData( requestTopMenuData );
    }

    /// <summary>
    /// Besides the normal scene exit, the Descend button also calls this from a request OnComplete
    /// hook.
    /// </summary>
    protected override void Exit()
    {
        base.Exit();
        LevelUpAnimHandler.Destroy();

        AEPopup.GetPopUpByID( "alarm_end" ).OnWillShow -= alarm_end_on_will_show;
        AEPopup.GetPopUpByID( "alarm_end" ).OnWillHide -= alarm_end_on_will_hide;

        AEPopup.GetPopUpByID( "trap" ).OnDidHide -= CheckKeyAndClaim;

        FastMenu.self.del_OnLeave -= fast_menu_on_leave;
        SplashOverlay.self.OnSplashFull -= on_splash;
    }

    /// <summary>
    /// Overrides the base handler with an empty body, so quitting runs no Chamber logic for this
    /// scene.
    /// </summary>
    protected override void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Runs when the unit reveal animation hides. Opening received_unit leads to
    /// pop_received_unit_on_did_hide, which moves to the next unit.
    /// </summary>
    void scrollAnimController_OnHide()
    {
        AEPopup.GetPopUpByID( "received_unit" ).Show();
    }

    /// <summary>
    /// Continuation received in requestTopMenuData. Each branch at the end of init_encounters calls
    /// it once, either directly or after the rewards response.
    /// </summary>
    private ALTEVEL.voidEmpty finilizeRequestData;

    /// <summary>
    /// Response of the ClaimRewards request. It is read by the unit reveal chain, the
    /// quest-complete popup and the gem and experience handling.
    /// </summary>
    private RequestDungeonClaimRewards.Data dataRewards;
    /// <summary>
    /// Start of the running countdown in milliseconds. A value of 0 or less means no countdown, and
    /// Enter sets it to -1.
    /// </summary>
    private long timerStarted;
    /// <summary>
    /// Index into dataRewards.unitInfo of the unit currently being revealed.
    /// </summary>
    private int indexChar;
    private long timerLength;

    /// <summary>
    /// Flipped by every on_splash. True means the unit info view is shown.
    /// </summary>
    private bool showUnitInfo = false;

    /// <summary>
    /// Runs when the splash fully covers the screen, so the view swap is hidden. UnitInfoShow and
    /// on_back_pressed each start a splash, so the two views alternate.
    /// </summary>
    private void on_splash()
    {
        showUnitInfo = !showUnitInfo;

        if( showUnitInfo )
        {
            AETopMenu.OnLeaveSceneDelegated = on_back_pressed;
            AETopMenu.self.SetMode( AETopMenu.Mode.BackMode );
            FastMenu.self.gameObject.SetActive( false );
            top_adv.SetActive( false );
            top_info.SetActive( true );
            encs.SetActive( false );
            squad.SetActive( false );
            AEUnitInfo.self.gameObject.SetActive( true );

            AEUnitInfo.self.SetEquipItems( inventory.items );

            // Opens the details on the slot that UnitInfoShow picked.
            AEUnitInfo.self.SetUnitsInfo( battleSlots, battleSlots.IndexOf( unitInfo ) );
        }
        else
        {
            AETopMenu.self.SetMode( AETopMenu.Mode.StaminaMode );
            FastMenu.self.gameObject.SetActive( true );
            AEUnitInfo.self.gameObject.SetActive( false );
            top_adv.SetActive( true );
            top_info.SetActive( false );
            encs.SetActive( true );
            squad.SetActive( true );

            // Recomputes the slots on the way back so that equipment changes made in the unit view
            // appear on the squad.
            UpdateSquadUI();

        }
    }

    /// <summary>
    /// Starts another splash. Its on_splash call flips showUnitInfo back and restores the grid.
    /// </summary>
    private void on_back_pressed()
    {
        SplashOverlay.self.Splash( 0.5f );
    }

    /// <summary>
    /// When the alarm-ended popup appears, the countdown label is replaced by the floor label.
    /// </summary>
    private void alarm_end_on_will_show()
    {
        lb_qtimer.GetComponent<Renderer>().enabled = false;
        lb_quest_floor.gameObject.SetActive( true );
    }

    /// <summary>
    /// Also closes alarm_start in case both popups are open.
    /// </summary>
    private void alarm_end_on_will_hide()
    {
        AEPopup.GetPopUpByID( "alarm_start" ).Hide();
    }

    /// <summary>
    /// Handles fast menu actions and receives a finilize continuation. Leave with progress on a
    /// completed quest closes the quest. Leave with progress on an unfinished quest asks through
    /// the leave popup and does not call finilize here. Leave without progress leaves at once.
    /// Teleport opens its popup, and every other action flushes progress and unit state before
    /// continuing.
    /// </summary>
    private void fast_menu_on_leave( FastMenuButton.Action action, ALTEVEL.voidEmpty finilize )
    {
        if( action == FastMenuButton.Action.Leave )
        {
            // QuestHasProgress is true past the first dungeon floor, or once at least two
            // encounters have moved from NotCovered.
            if( QuestHasProgress() )
            {
                if( QuestComplete )
                {
                    if( TutorialManager.Instance.CurrentStep == TutorialStep.State_07_033 )
                    {
                        TutorialManager.Instance.MoveNextStep();
                    }

                    // Removing the started quest id means a later Enter will not resume this
                    // quest.
                    UserPrefs.RemoveKey( UserPrefsKey.key_started_quest_id );
                    // The quest update, the unit save and CompleteQuest are appended in this order
                    // to the same shared request.
                    UpdateQuestProgress( true );
                    SaveUnitsState();
                    CompleteQuest();
                    // A Random adventure sends the batch now and continues only after the
                    // response. Other quests call finilize without sending here, so the appended
                    // requests stay queued in the shared request.
                    if( QuestIsRandom )
                    {
                        UnifiedRequest.Instance.Send( ( UnifiedRequest.Output a ) =>
                         {
                             finilize();
                         } );
                    }
                    else
                    {
                        finilize();
                    }
                }
                else
                {
                    // The leaving itself happens in pop_leave_on_did_hide, after the player
                    // confirms with DismissLeave_Leave.
                    AEPopup.GetPopUpByID( "leave" ).Show();
                }
            }
            else
            {
                UpdateQuestProgress( true );
                LeaveQuest();
                finilize();
            }
        }
        else if( action == FastMenuButton.Action.Teleport )
        {
            ButtonClick( AdventuresButton.Action.OpenTeleportPopup );
        }
        else
        {
            // Unit state is saved either way. A quest update is queued only when the quest has
            // progress.
            if( QuestHasProgress() )
            {
                UpdateQuestProgress( true );
                SaveUnitsState();
            }
            else
            {
                SaveUnitsState();
            }
            finilize();
        }
    }

    /// <summary>
    /// Runs when the quest-complete popup hides. It sums the Gem currency rewards, for example 5
    /// and 3 give 8, and adds them to the top menu. It then adds the earned experience. If no
    /// level-up starts, including when experience is 0, quest_complete_not_clear runs after 0.25
    /// seconds. Otherwise the level-up animation chain reaches it later.
    /// </summary>
    void pop_quest_complete_on_did_hide()
    {
        int gems = 0;
        for( int i = 0; i < dataRewards.rewards.Count; i++ )
        {
            if( dataRewards.rewards[i].itemType == RewardItemType.Currency )
            {
                if( dataRewards.rewards[i].currency.currencyType == CurrencyType.Gem )
                {
                    gems += dataRewards.rewards[i].currency.count;
                }
            }
        }

        AETopMenuGems.self.AddGems( gems, true );
        // A null questID skips the snapshot comparison, so any non-zero amount is added.
        if( !AddExperience( dataRewards.earnedExp, null ) )
        {
            TweenEngine.Instance.InvokeDelayed( () =>
            {
                quest_complete_not_clear();
                return false;
            }, 0.25f );
        }
    }

    /// <summary>
    /// If every encounter is cleared, it moves straight to claiming the key. Otherwise it offers
    /// the complete-but-not-cleared popup once per quest id, which is remembered in UserPrefs.
    /// </summary>
    private void quest_complete_not_clear()
    {
        if( FloorCleared )
        {
            CheckKeyAndClaim();
            return;
        }
        if( !UserPrefs.GetStringByKey( UserPrefsKey.key_adv_quest_complete_not_clear_pop ).Equals( QuestID ) )
        {
            UserPrefs.SetStringWithKey( UserPrefsKey.key_adv_quest_complete_not_clear_pop, QuestID );

            // The title key ends in 2 for dungeons and in 1 for adventures.
            lb_qst_complete_not_clear_ttl.text = LocalLang.findTextWithStringId( "adv_pop_complete_not_clear_lb_title" + ( isDungeon ? 2 : 1 ) );
            // The key icon shown depends on how the squad's level compares with the monster level,
            // as decided in GetReceiveKeyIcon.
            icon_key_qst_complete_not_clear.SetSplitSprite( GetReceiveKeyIcon() );
            AEPopup.GetPopUpByID( "quest_complete_not_clear" ).Show();
        }
    }

    #region POP_UPS_HANDLERS

    /// <summary>
    /// Queues progress, the leave request and unit state, then loads the Map scene. It unsubscribes
    /// itself because DismissLeave_Leave subscribes it again on every confirm.
    /// </summary>
    void pop_leave_on_did_hide()
    {
        UpdateQuestProgress( true );
        LeaveQuest();
        SaveUnitsState();
        Utils.LoadLevelAsync( "Map", true );

        AEPopup.GetPopUpByID( "leave" ).OnDidHide -= pop_leave_on_did_hide;
    }

    /// <summary>
    /// Moves through the revealed units one popup at a time. With two units, index 0 is shown
    /// first, the first hide shows index 1, and the second hide reaches 2. At that point the
    /// handlers are removed and the quest-complete popup opens.
    /// </summary>
    void pop_received_unit_on_did_hide()
    {
        indexChar++;
        if( indexChar < dataRewards.unitInfo.Count )
        {
            received_unit_icon.sprite = SpriteManager.findManagerByNameOrAdd( "characters" ).findSpriteByName( dataRewards.unitInfo[indexChar].Skin );
            ReceiveUnitAnimationControler.Instance.Show( LocalLang.findTextWithStringId( dataRewards.unitInfo[indexChar].Name ) );
        }
        else
        {
            AEPopup.GetPopUpByID( "received_unit" ).OnDidHide -= pop_received_unit_on_did_hide;
            ReceiveUnitAnimationControler.Instance.delOnHide -= scrollAnimController_OnHide;
            NewUnitReceivedTooltip();
            AdventureQuestCompletePopUp.self.Show( dataRewards );
        }
    }

    /// <summary>
    /// Closing the defeat popup acts as if the Leave button had been pressed, then removes this
    /// one-shot handler.
    /// </summary>
    void pop_defeat_on_did_hide()
    {
        FastMenuButton.GetByAction( FastMenuButton.Action.Leave ).PerformClick();
        AEPopup.GetPopUpByID( "defeat" ).OnDidHide -= pop_defeat_on_did_hide;
    }
    #endregion

    /// <summary>
    /// Keeps the continuation, queues three requests that share the player and quest ids, and sends
    /// them together. In the reply, inventory and party are stored before on_quest_receive and
    /// on_squad_receive run. on_squad_receive needs inventory for equipment and needs the
    /// QuestComplete value that init_encounters computes.
    /// </summary>
    private void requestTopMenuData( ALTEVEL.voidEmpty finilize )
    {
        finilizeRequestData = finilize;

        UnifiedRequest.Instance.AppendRequest( RequestMode.PlayerInventory );
        UnifiedRequest.Instance.AppendRequest( RequestMode.PlayerParty );
        UnifiedRequest.Instance.AppendRequest( RequestMode.EnterQuest );

        UnifiedRequest.Instance.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
        UnifiedRequest.Instance.AppendInputField( InputParam.QuestID, QuestID );

        UnifiedRequest.Instance.Send( ( UnifiedRequest.Output data ) =>
        {
            AETopMenu.self.UpdateStatusBar();

            inventory = data.Inventory;

            party = UnifiedRequest.Data.Squad;

            // The Chamber entry runs only now, once the scene has data to show.
            base.Enter();

            on_quest_receive( UnifiedRequest.Data.EnterQuestInfo );

            on_squad_receive();


            // Category is quest_dungeon for dungeons, quest_campaign for Campaign adventures and
            // quest_adventure for any other type.
            gaQuestEventCategory = isDungeon
                ? "quest_dungeon"
                : infoAdventure.Type == QuestType.Campaign
                    ? "quest_campaign"
                    : "quest_adventure";
            gaQuestID = QuestID;
            // Label built from the floor id, for example floor id 4 gives "level_4".
            gaQuestFloorID = "level_" + Floor.Id;
            gaMonsterLevel = !isDungeon && infoAdventure.Type == QuestType.Random
                ? AETopMenu.self.Info.highestUnitLevel
                : 0;

            // For Random adventures the event label is the highest unit level. For every other
            // quest it is the quest id.
            GoogleAnaliticsComponent.Instance.LogEvent( gaQuestEventCategory, "enter", !isDungeon && infoAdventure.Type == QuestType.Random ? AETopMenu.self.Info.highestUnitLevel.ToString() : QuestID );
            // Joins the squad's character ids with underscores. For example, ids A, B and C give
            // "A_B_C".
            StringBuilder sb = new StringBuilder();
            for( int i = 0; i < data.Squad.units.Count; i++ )
            {
                sb.Append( data.Squad.units[i].CharacterID );
                if( i < data.Squad.units.Count - 1 )
                {
                    sb.Append( '_' );
                }
            }
            GoogleAnaliticsComponent.Instance.LogEvent( "squad", sb.ToString(), string.Empty );


            // When the dungeon stairs have just opened, the floor's experience is taken off the
            // shown status.
            if( DungeonStairsJustOpened )
            {
                AETopMenu.self.Info.RemoveExperience( infoDungeon.floorExperience );
                AETopMenu.self.UpdateStatusBar();
            }

            RefreshLevelPanel( false );

            // Tutorial steps run only for adventures, while the tutorial is unfinished and not at
            // step State_07_033.
            if( !isDungeon && !TutorialManager.Instance.TutorialComplete && TutorialManager.Instance.CurrentStep != TutorialStep.State_07_033 )
            {
                TutorialBehaviour.self.PerformTutorialStep( TutorialManager.Instance.CurrentStep );
            }

            // One-time unit info tooltip, shown only for this quest id and remembered through a
            // UserPrefs flag.
            if( QuestID.Equals( "tut_adv_03" ) && !UserPrefs.GetBoolWithKey( UserPrefsKey.key_tooltip_adv_uinfo ) )
            {
                UserPrefs.SetBoolWithKey( UserPrefsKey.key_tooltip_adv_uinfo, true );
                TutorialBehaviour.self.ShowAdventureUnitInfoToolTip();
            }

            // Registers a hook on request completion. If a leave or complete request was queued,
            // it drops the started quest key, and it also logs a quit when the player left.
            UnifiedRequest.Instance.OnComplete( ( d1 ) =>
            {
                Utils.printFormat( " UnifiedRequest.Instance.OnComplete : leaveQuest[{0}] completeQuest[{1}]", leaveQuest, completeQuest );
                if( leaveQuest || completeQuest )
                {
                    print( " UnifiedRequest.Instance.OnComplete : RemoveKey!" );
                    if( leaveQuest )
                    {
                        GoogleAnaliticsComponent.Instance.LogEvent( gaQuestEventCategory, "quit", !isDungeon && infoAdventure.Type == QuestType.Random ? AETopMenu.self.Info.highestUnitLevel.ToString() : QuestID );
                    }
                    UserPrefs.RemoveKey( UserPrefsKey.key_started_quest_id );
                }
            } );
        } );
    }

    /// <summary>
    /// Compares the highest unit level with the quest's monster level. Above it gives Bronze, below
    /// gives Gold and equal gives Silver. For example, unit level 12 against monster level 10 gives
    /// Bronze.
    /// </summary>
    public SpriteSplit GetReceiveKeyIcon()
    {
        int leval = AETopMenu.self.Info.highestUnitLevel;
        int floor = ( self.isDungeon ) ? self.infoDungeon.monsterLevel : self.infoAdventure.monsterLevel;

        MiscItemKeyType type = ( leval > floor ) ? MiscItemKeyType.Bronze : ( ( leval < floor ) ? MiscItemKeyType.Gold : MiscItemKeyType.Silver );

        return Utils.GetSpriteIconByItemType( KeyIcon.IconByMiscItemType( type ), RewardItemType.Items );
    }

    /// <summary>
    /// Requests key rewards only when the whole floor is cleared. The string quest id plus "_" plus
    /// floor, for example "&lt;id&gt;_2" on floor 2, is stored in UserPrefs so each quest floor
    /// claims only once.
    /// </summary>
    public void CheckKeyAndClaim()
    {
        if( FloorCleared )
        {
            Utils.print( "LastQuestID key receive : " + UserPrefs.GetStringByKey( UserPrefsKey.key_last_did_receieve_key_for_quest ) );
            if( !UserPrefs.GetStringByKey( UserPrefsKey.key_last_did_receieve_key_for_quest ).Equals( QuestID + "_" + CurrentFloor ) )
            {
                UserPrefs.SetStringWithKey( UserPrefsKey.key_last_did_receieve_key_for_quest, QuestID + "_" + CurrentFloor );

                UnifiedRequest.Instance.AppendRequest( RequestMode.ClaimKeyRewards );

                UnifiedRequest.Instance.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
                UnifiedRequest.Instance.AppendInputField( InputParam.QuestID, QuestID );

                UnifiedRequest.Instance.Send( OnKeysReceived );
            }
        }
    }

    /// <summary>
    /// Shows only the first key in the response, then waits for that popup to hide.
    /// </summary>
    void OnKeysReceived( UnifiedRequest.Output data )
    {
        AEItemReceivedPopup.ShowItem( data.KeyRewards.keys[0] );
        AEPopup.GetPopUpByID( "receive_item" ).OnDidHide += on_key_item_shown_and_did_hide;
    }

    /// <summary>
    /// Unsubscribes first, because the receive_item popup is also used for chest items. Adventures
    /// and the last dungeon floor then leave through LeaveQuestComplete, while intermediate floors
    /// stay open for the stairs.
    /// </summary>
    void on_key_item_shown_and_did_hide()
    {
        AEPopup.GetPopUpByID( "receive_item" ).OnDidHide -= on_key_item_shown_and_did_hide;
        if( !isDungeon || LastFloor )
            FastMenuButton.GetByAction( FastMenuButton.Action.LeaveQuestComplete ).PerformClick();
    }

    /// <summary>
    /// Tavern tooltip shown at most once, remembered through a UserPrefs flag.
    /// </summary>
    private void NewUnitReceivedTooltip()
    {
        if( !UserPrefs.GetBoolWithKey( UserPrefsKey.key_tooltip_adv_tavern ) )
        {
            TutorialBehaviour.self.ShowAdventureTavernTooltip();
            UserPrefs.SetBoolWithKey( UserPrefsKey.key_tooltip_adv_tavern, true );
        }
    }

    /// <summary>
    /// Shows and animates the new-equipment badge with the current count. A count of 0 leaves the
    /// badge untouched.
    /// </summary>
    private void RefreshNewEquipment()
    {
        if( NewEquipmentManager.Instance.ItemsCount != 0 )
        {
            RedNotifier red = RedNotifier.FindByID( "new_equipment" );
            if( !red.gameObject.activeSelf )
                red.gameObject.SetActive( true );

            red.AnimateNumber( NewEquipmentManager.Instance.ItemsCount );
        }
    }

    /// <summary>
    /// Writes the live slot state back into party.units through the ref collection, rebuilds the
    /// slots from it, and binds each slot to the squad view with the same index.
    /// </summary>
    public void UpdateSquadUI()
    {
        UnitInfoList collection = party.units;
        bsc.collectUnits( battleSlots, ref collection );
        party.units = collection;
        battleSlots = bsc.calcStats( party.units, party.Actions );

        Utils.print( "UpdateSquadUI battleSlots.Count : " + battleSlots.Count );

        for( int i = 0; i < battleSlots.Count; i++ )
        {
            squadUnits[i].SetUnit( battleSlots[i] );
        }
    }

    /// <summary>
    /// Slot picked for the detail view. on_splash uses it to choose the starting unit.
    /// </summary>
    private BattleSlotBase unitInfo;
    /// <summary>
    /// Only records the selection and starts a splash. The view swap happens in on_splash.
    /// </summary>
    public void UnitInfoShow( BattleSlotBase bsb )
    {
        unitInfo = bsb;
        SceneUnitInfo.unitSelected = bsb.Entity;
        SplashOverlay.self.Splash( 0.5f );
    }

    #region ITEMS

    #region to review
    public bool needInventoryCheck = false;

    public bool inventoryFull = false;
    #endregion

    /// <summary>
    /// Position in treasureList of the item popup currently on screen.
    /// </summary>
    private int treasureIndex = 0;
    private int treasureAddGold = 0;
    private int treasureAddGems = 0;
    /// <summary>
    /// Same list object passed to ShowChestContent, after its currency entries have been removed,
    /// so only item popups remain in it.
    /// </summary>
    private InventoryItemInfoList treasureList = null;

    /// <summary>
    /// True when the shown index is the last element. A null or empty list gives false, for example
    /// 3 items with index 2 gives true.
    /// </summary>
    public bool LastTreasureShown
    {
        get
        {
            if( treasureList == null )
            {
                print( "treasureList is null" );
                return false;
            }

            if( treasureList.Count == 0 )
            {
                print( "treasureList is empty" );
                return false;
            }

            print( "treasureIndex : " + treasureIndex + " ,treasureList.Count : " + treasureList.Count );
            return treasureList != null && treasureList.Count != 0 && treasureIndex == treasureList.Count - 1;
        }
    }

    /// <summary>
    /// Both item popups share onReceiveItemHide, so every hide moves to the next item. The whole
    /// chest is recorded as loot and added to inventory, currency entries are stripped out,
    /// equipment is flagged as new, and currency animations play while input is locked. After the
    /// animations the first remaining item popup appears, or the key check runs if nothing remains.
    /// </summary>
    public void ShowChestContent( InventoryItemInfoList ilist, Vector3 chestPosWorld )
    {
        print( "CHEST ITEMS : " + ilist.ToJSON );

        AEPopup.GetPopUpByID( "receive_item" ).OnDidHide += onReceiveItemHide;
        AEPopup.GetPopUpByID( "receive_equip_item" ).OnDidHide += onReceiveItemHide;

        treasureList = ilist;

        treasureAddGold = 0;
        treasureAddGems = 0;
        treasureIndex = 0;

        if( ilist != null )
        {
            lootItems.AddRange( ilist ); //для передачи на сервер в запросе об окончании квеста
            // Inventory receives the full list before the currency entries are removed from it.
            ALTEVEL.Utils.InventoryItemsAdd( inventory.items, ilist );

            // The loop runs backwards so that RemoveAt(i) does not shift items that have not been
            // visited yet.
            for( int i = ilist.Count - 1; i >= 0; --i )
            {
                var ii = ilist[i];

                if( ilist[i].itemType == RewardItemType.Currency )
                {
                    GoogleAnaliticsComponent.Instance.LogEvent( "drop", "encounter", ii.itemID, ii.currency.count );
                }
                else
                {
                    GoogleAnaliticsComponent.Instance.LogEvent( "drop", "encounter", ii.itemID, ii.itemCount );
                }


                switch( ii.itemType )
                {
                    case RewardItemType.Currency:
                        switch( ilist[i].currency.currencyType )
                        {
                            case CurrencyType.Gold:
                                break;
                            case CurrencyType.Gem:
                                treasureAddGems += ii.currency.count;
                                GoogleAnaliticsComponent.Instance.LogEvent( "currency_gems", "given", "faucet_drop_encounter", ii.currency.count );
                                break;
                        }
                        // Currency is removed after it has been counted, so it never gets an item
                        // popup.
                        ilist.RemoveAt( i );
                        break;

                    case RewardItemType.Equipment:
                        // Equipment ids are registered as new, and the inventory fast menu button
                        // is refreshed with its flag set.
                        NewEquipmentManager.Instance.AddEqupimentIDs( new string[] { ( string )ii.Id } );
                        FastMenuButton.GetByAction( FastMenuButton.Action.Inventory ).SetAction( FastMenuButton.Action.Inventory, true );
                        break;
                }
            }

            // Input stays off until the delayed callback below turns it back on.
            tk2dUIManager.Instance.InputEnabled = false;
            // Sum of the animation times of the currency animations that play. For example, gems
            // alone wait AETopMenuGems.animTime plus 0.1 seconds.
            float delay = 0;
            if( treasureAddGold != 0 )
            {
                Vector3 offset = camMain.transform.InverseTransformPoint( chestPosWorld ) - AETopMenuGold.self.transform.localPosition + Vector3.forward * -1;
                AESoundManager.Instance.PlaySFX( "buy_with_gold" );
                AETopMenuGold.self.AddGoldAnimated( treasureAddGold, offset, offset + Vector3.up * 3 );
                delay += AETopMenuGold.animTime;
            }

            if( treasureAddGems != 0 )
            {
                // The chest position is expressed in the gems panel's local space and moved 3
                // units along -z. The fly-in then rises 3 units from there.
                Vector3 offset = AETopMenuGems.self.transform.InverseTransformPoint( chestPosWorld ) - Vector3.forward * 3;
                AESoundManager.Instance.PlaySFX( "buy_with_gems" );
                AETopMenuGems.self.AddGemsAnimated( treasureAddGems, offset, offset + Vector3.up * 3 );
                delay += AETopMenuGems.animTime;
            }

            TweenEngine.Instance.InvokeDelayed( () =>
            {
                tk2dUIManager.Instance.InputEnabled = true;

                if( ilist.Count != 0 )
                {
                    AEItemReceivedPopup.ShowItem( ilist[0] );
                }
                else
                {
                    // Nothing is left to show, so the handlers come off and the flow ends as it
                    // would after the last item popup.
                    AEPopup.GetPopUpByID( "receive_item" ).OnDidHide -= onReceiveItemHide;
                    AEPopup.GetPopUpByID( "receive_equip_item" ).OnDidHide -= onReceiveItemHide;
                    RefreshNewEquipment();
                    CheckKeyAndClaim();
                }
                return false;
            }, delay + 0.1f );
        }
    }

    /// <summary>
    /// Moves to the next item on each popup hide. With 3 items, indices 0, 1 and 2 are shown, and
    /// the third hide unsubscribes and finishes with the key check.
    /// </summary>
    private void onReceiveItemHide()
    {
        treasureIndex++;
        if( treasureIndex < treasureList.Count )
        {
            AEItemReceivedPopup.ShowItem( treasureList[treasureIndex] );
        }
        else
        {
            AEPopup.GetPopUpByID( "receive_item" ).OnDidHide -= onReceiveItemHide;
            AEPopup.GetPopUpByID( "receive_equip_item" ).OnDidHide -= onReceiveItemHide;

            CheckKeyAndClaim();
            RefreshNewEquipment();
        }
    }
    #endregion

    #region TRAP ANIM

    private Transform currentTrapEnc;
    public void AnimateTrapImmunity( Transform currentTrapEnc )
    {
        this.currentTrapEnc = currentTrapEnc;

        // The coroutine copies currentTrapEnc into a local before its first yield, and
        // StartCoroutine runs that part immediately. A later call that overwrites the field
        // therefore does not move an effect that is already playing.
        StartCoroutine( "coAnimateTrapImmunity" );
    }

    /// <summary>
    /// Waits 1 second, spawns the immunity effect 2 units toward the camera over the encounter,
    /// then removes it after 1.5 seconds.
    /// </summary>
    private IEnumerator coAnimateTrapImmunity()
    {
        Transform tr = currentTrapEnc;
        yield return new WaitForSeconds( 1f );

        SkeletonAnimation sa = Instantiate( trap_immune_sample ) as SkeletonAnimation;
        sa.transform.parent = tr;
        sa.transform.localPosition = new Vector3( 0, 0, -2f );
        sa.AnimationName = "animation";

        yield return new WaitForSeconds( 1.5f );

        Destroy( sa.gameObject );
    }
    #endregion

    /// <summary>
    /// Set by DoTeleport and cleared in every Enter.
    /// </summary>
    public static bool Teleported = false;
    /// <summary>
    /// Returns true only when a level-up starts. Zero experience returns false at once. With a
    /// questID, experience is added only when that encounter's status differs from its iniStats
    /// snapshot, that is, when it changed since the last sync.
    /// </summary>
    public bool AddExperience( int exp, string questID = null )
    {
        if( exp == 0 ) return false;

        if( questID == null || iniStats[questID] != ( int )Floor.dungeonQuests.Find( ( DungeonQuest obj ) => { return ( string )obj.Id == questID; } ).status )
        {
            AESoundManager.Instance.PlaySFX( "exp_bar_fill" );
            AETopMenu.self.Info.experienceCurrent += exp;
            return RefreshLevelPanel( true );
        }
        return false;
    }

    /// <summary>
    /// Allows opening only when an orthogonal neighbour is no longer NotCovered. Neighbour
    /// coordinates are clamped to the grid, so on an edge the clamped index falls back to dq
    /// itself. For example, Y=0 makes "up" check dq. Blocked covers skip the stamina check. When
    /// stamina is short, a refill request is made and false is returned. Otherwise dq becomes
    /// Covered, unless it is already Cleared.
    /// </summary>
    public bool OpenEncounter( DungeonQuest dq, QuestEncounterCoverButton.Status encCoverState )
    {
        int up = Mathf.Clamp( dq.Y - 1, 0, _rows - 1 );
        int dn = Mathf.Clamp( dq.Y + 1, 0, _rows - 1 ); ;
        int lf = Mathf.Clamp( dq.X - 1, 0, _cols - 1 );
        int rt = Mathf.Clamp( dq.X + 1, 0, _cols - 1 );

        if( GetQuestByXY( dq.X, up ).status != QuestStatus.NotCovered ||
            GetQuestByXY( dq.X, dn ).status != QuestStatus.NotCovered ||
            GetQuestByXY( lf, dq.Y ).status != QuestStatus.NotCovered ||
            GetQuestByXY( rt, dq.Y ).status != QuestStatus.NotCovered )
        {
            if( encCoverState != QuestEncounterCoverButton.Status.Blocked )
            {
                if( StaminaManager.Instance.Stamina < StaminaCost )
                {
                    AETopMenuStamina.RefillStaminaRequest();
                    return false;
                }
            }

            if( dq.status != QuestStatus.Cleared )
            {
                dq.status = QuestStatus.Covered;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans up to 8 surrounding in-bounds cells and returns true if any of them holds a Covered
    /// encounter of type Treasure.
    /// </summary>
    public bool HasTangentDiscoveredMonsterEncounter( DungeonQuest dq )
    {
        for( int j = dq.X - 1; j <= dq.X + 1; j++ )
        {
            for( int i = dq.Y - 1; i <= dq.Y + 1; i++ )
            {
                if( j != dq.X || i != dq.Y )
                {
                    if( j >= 0 && j < _cols && i >= 0 && i < _rows )
                    {
                        QuestEncounterUI q = GetEncounterByXY( j, i );
                        if( q.Encounter.status == QuestStatus.Covered && q.Encounter.EncounterType == EncounterType.Treasure )
                            return true; ;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Marks every in-bounds cell among the 8 surrounding cells as Blocked, except cells that are
    /// already Discovered.
    /// </summary>
    public void BlockTangentEncounters( DungeonQuest dq )
    {
        for( int j = dq.X - 1; j <= dq.X + 1; j++ )
        {
            for( int i = dq.Y - 1; i <= dq.Y + 1; i++ )
            {
                if( j != dq.X || i != dq.Y )
                {
                    if( j >= 0 && j < _cols && i >= 0 && i < _rows )
                    {
                        if( GetEncounterByXY( j, i ).bt_cover.State != QuestEncounterCoverButton.Status.Discovered )
                            GetEncounterByXY( j, i ).bt_cover.State = QuestEncounterCoverButton.Status.Blocked;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the 4 orthogonal neighbours become Clickable, and Discovered cells keep their state.
    /// For example, dq at (2,2) touches (2,1), (1,2), (3,2) and (2,3).
    /// </summary>
    public void MakeClickableTangentEncounters( DungeonQuest dq )
    {
        for( int i = dq.Y - 1; i <= dq.Y + 1; i++ )
        {
            for( int j = dq.X - 1; j <= dq.X + 1; j++ )
            {
                if( j != dq.X || i != dq.Y )
                {
                    if( j == dq.X || i == dq.Y )
                    {
                        if( j >= 0 && j < _cols && i >= 0 && i < _rows )
                        {
                            if( GetEncounterByXY( j, i ).bt_cover.State != QuestEncounterCoverButton.Status.Discovered )
                                GetEncounterByXY( j, i ).bt_cover.State = QuestEncounterCoverButton.Status.Clickable;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches the explore record whose questId, as a string, equals id. When nothing matches,
    /// List.Find returns null.
    /// </summary>
    public RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResult FindExploreByDungeonQuestID( string id )
    {
        if( isDungeon )
        {
            return infoDungeon.explores.Find( obj => obj.questId.ToString().Equals( id ) );
        }

        return infoAdventure.explores.Find( obj => obj.questId.ToString().Equals( id ) );
    }

    /// <summary>
    /// Linear search by grid coordinates. Returns null when no encounter sits at (x,y).
    /// </summary>
    private DungeonQuest GetQuestByXY( int x, int y )
    {
        foreach( var e in Floor.dungeonQuests )
        {
            if( e.X == x && e.Y == y )
            {
                return e;
            }
        }
        return null;
    }

    private QuestEncounterUI GetEncounterByXY( int x, int y )
    {
        foreach( var e in _encs )
        {
            if( e.Encounter.X == x && e.Encounter.Y == y )
            {
                return e;
            }
        }

        ALTEVEL.Utils.print( "GetEncounterByXY(" + x + "," + y + ") : return null!" );
        return null;
    }

    /// <summary>
    /// Rebuilds the grid from Floor. It destroys the old views, clones one view per encounter and
    /// snapshots each status into iniStats while deciding QuestComplete. It then positions each
    /// view and applies the cover states. After that it starts or checks the dungeon timer, claims
    /// rewards on completion and calls finilizeRequestData on every path.
    /// </summary>
    private void init_encounters()
    {
        QuestEncounterUI encounterUI;
        Vector2 wSize = new Vector2( 2.16f, 2.16f );


        // Starts as true, and any failing encounter below clears it.
        QuestComplete = true;
        iniStats.Clear();

        // Every earlier view is destroyed, so the loop below creates exactly
        // Floor.dungeonQuests.Count fresh clones.
        while( _encs.Count != 0 )
        {
            QuestEncounterUI e = _encs[0];
            _encs.RemoveAt( 0 );
            Destroy( e.gameObject );
        }

        while( _encs.Count < Floor.dungeonQuests.Count )
        {
            QuestEncounterUI encounter1 = GameObject.Instantiate( encounterSample ) as QuestEncounterUI;
            encounter1.transform.parent = encsRoot;
            _encs.Add( encounter1 );
        }

        for( int i = 0; i < Floor.dungeonQuests.Count; i++ )
        {
            DungeonQuest encounter = Floor.dungeonQuests[i];

            // Snapshot of the status received from the server. UpdateQuestProgress later sends
            // only the entries that differ from it.
            iniStats.Add( encounter.Id.ToString(), ( int )encounter.status );

            // A dungeon floor other than the last is never complete. Otherwise completion needs
            // every mandatory encounter to be Cleared, and optional encounters do not count.
            if( isDungeon && infoDungeon.currentFloor != infoDungeon.floorCount - 1 )
            {
                QuestComplete = false;
            }
            else if( QuestComplete )
            {
                if( encounter.isMandatory )
                {
                    if( encounter.status != QuestStatus.Cleared )
                    {
                        QuestComplete = false;
                    }
                }
            }

            encounterUI = _encs[i];
            encounterUI.gameObject.SetActive( true );

            // Cells are 4.32 units apart and centred on encsRoot. With 3 columns, X values 0, 1
            // and 2 land at -4.32, 0 and 4.32. Row 0 is at the top, and each lower row sits 0.1
            // nearer the camera on z.
            encounterUI.transform.localPosition = new Vector3( -_cols * wSize.x + ( 2 * encounter.X + 1 ) * wSize.x, _rows * wSize.y - ( 2 * encounter.Y * wSize.y + wSize.y ), -0.1f * encounter.Y );

            encounterUI.SetQuest( encounter );
        }

        // Cover states are applied in a second pass, once every view holds its quest.
        foreach( var e in _encs )
        {
            e.ApplyCoverState();
        }

        // lastFloor is true only for a completed last dungeon floor.
        bool questComplete = isDungeon && QuestComplete;
        bool lastFloor = questComplete && LastFloor;

        if( lastFloor )
        {
            // On re-entry to a completed last floor, the stored start time tells whether the
            // countdown ran out while the player was away.
            if( !UserPrefs.GetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended ) )
            {
                long saved = UserPrefs.GetLongByKey( UserPrefsKey.key_dungeon_timer_start_time );
                timerLength = infoDungeon.floor.ticks * ticksAmplifier;

                // For example, with a saved start of 1000000 ms and 600 ticks, the timer has ended
                // once the current time passes 1600000 ms.
                if( ALTEVEL.Utils.Miliseconds > saved + timerLength )
                {
                    //show popup alarm stopped
                    lb_qtimer.GetComponent<Renderer>().enabled = false;
                    lb_quest_floor.gameObject.SetActive( true );
                    print( "Show alarm_end from ini_encounters! timer ended : " + UserPrefs.GetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended ) );
                    AEPopup.GetPopUpByID( "alarm_end" ).Show();
                    GoogleAnaliticsComponent.Instance.LogEvent( "dungeon_timer", "elapsed", QuestID );
                    UserPrefs.SetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended, true );
                }
            }
        }
        else if( isDungeon && LastFloor && !UserPrefs.GetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended ) )
        {
            // Last floor, not yet complete, and the timer has not ended: the countdown starts or
            // resumes.
            lb_qtimer.GetComponent<Renderer>().enabled = true;
            lb_quest_floor.gameObject.SetActive( false );

            timerLength = infoDungeon.floor.ticks * ticksAmplifier;
            // Only the first arrival stores a start time and raises alarm_start. Later entries
            // reuse the stored time, so the countdown continues across visits.
            if( !UserPrefs.HasKey( UserPrefsKey.key_dungeon_timer_start_time ) )
            {
                timerStarted = ALTEVEL.Utils.Miliseconds;
                UserPrefs.SetLongWithKey( UserPrefsKey.key_dungeon_timer_start_time, timerStarted );

                AESoundManager.Instance.PlaySFX( "dungeon_alarm" );
                AEPopup.GetPopUpByID( "alarm_start" ).Show();
                GoogleAnaliticsComponent.Instance.LogEvent( "dungeon_timer", "start", QuestID );
            }
            else
            {
                timerStarted = UserPrefs.GetLongByKey( UserPrefsKey.key_dungeon_timer_start_time );
            }
            print( "timerStarted : " + timerStarted + " ms ,current time : " + ALTEVEL.Utils.Miliseconds + " ms ,full time : " + infoDungeon.floor.ticks * ticksAmplifier + " ms" );
        }


        // Rewards are claimed for a completed adventure, or for a completed dungeon on its last
        // floor.
        if ( (!isDungeon && QuestComplete) || ( isDungeon && QuestComplete && infoDungeon.currentFloor == ( infoDungeon.floorCount - 1 ) ))
        {
            // A quest the server already reports as Cleared claims nothing and only continues.
            if( ( isDungeon && infoDungeon.status != QuestStatus.Cleared ) || ( !isDungeon && infoAdventure.status != QuestStatus.Cleared ) )
            {
                // The unit reward is requested only for dungeons whose timer has not ended.
                // Adventures never request it.
                bool sendUnit = isDungeon ? !UserPrefs.GetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended ) : false;

                print( "claim rewards, SEND UNIT : " + sendUnit );

                var r = UnifiedRequest.Instance;
                r.AppendRequest( RequestMode.ClaimRewards );
                r.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
                r.AppendInputField( InputParam.QuestID, QuestID );
                r.AppendInputField( InputParam.GiveUnit, sendUnit );
                r.Send( ( data ) =>
                {
                    dataRewards = data.ClaimedRewards;

                    GoogleAnaliticsComponent.Instance.LogEvent( gaQuestEventCategory, "win", !isDungeon && infoAdventure.Type == QuestType.Random ? infoAdventure.monsterLevel.ToString() : QuestID );
                    if( sendUnit )
                    {
                         GoogleAnaliticsComponent.Instance.LogEvent( "reward", gaQuestEventCategory, dataRewards.unitInfo[0].UnitID );
                    }
                    for( int i = 0; i < dataRewards.rewards.Count; i++ )
                    {
                        InventoryItemInfo pi = dataRewards.rewards[i];
                        if( pi.itemType != RewardItemType.Currency )
                        {
                            GoogleAnaliticsComponent.Instance.LogEvent( "reward", gaQuestEventCategory, pi.itemID, pi.itemCount );
                        }
                        else switch(pi.currency.currencyType)
                        {
                                case CurrencyType.Gold:
                                    break;

                                case CurrencyType.Gem:
                                    GoogleAnaliticsComponent.Instance.LogEvent( "reward", gaQuestEventCategory, "currency_gems", pi.currency.count );
                                    break;
                        }
                    }


                    // The scene entry continuation runs before any reward popups open.
                    finilizeRequestData();

                    NewEquipmentManager.Instance.AddEqupimentItems( dataRewards.rewards.ToArray() );

                    FastMenuButton.GetByAction( FastMenuButton.Action.Inventory ).SetAction( FastMenuButton.Action.Inventory, true );

                    RefreshLevelPanel( false );
                    // Hiding the quest-complete popup later grants gems and experience through
                    // pop_quest_complete_on_did_hide.
                    AdventureQuestCompletePopUp.self.pop.OnDidHide += pop_quest_complete_on_did_hide;
                    // Received units are revealed first, and the quest-complete popup opens after
                    // the last one. With no units it opens at once.
                    if( dataRewards.unitInfo.Count != 0 )
                    {
                        indexChar = 0;
                        received_unit_icon.sprite = SpriteManager.findManagerByNameOrAdd( "characters" ).findSpriteByName( dataRewards.unitInfo[indexChar].Skin );
                        ReceiveUnitAnimationControler.Instance.Show( LocalLang.findTextWithStringId( dataRewards.unitInfo[indexChar].Name ) );
                        ReceiveUnitAnimationControler.Instance.delOnHide += scrollAnimController_OnHide;
                        AEPopup.GetPopUpByID( "received_unit" ).OnDidHide += pop_received_unit_on_did_hide;
                    }
                    else
                    {
                        AdventureQuestCompletePopUp.self.Show( dataRewards );
                    }
                } );
            }
            else
            {
                finilizeRequestData();
            }
        }
        else
        {
            // An unfinished quest continues immediately and checks whether a key can be claimed
            // for this floor.
            finilizeRequestData();
            CheckKeyAndClaim();
        }

        print( "BEFORE SET DUNGEON TIMER ENDED : " + lastFloor );
        // This runs synchronously after the claim was queued. sendUnit was computed earlier, so it
        // is not affected.
        if( lastFloor )
            UserPrefs.SetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended, true ); //after he collects rewards
    }

    #region PUBLIC_UPDATERS
    /// <summary>
    /// Progress means being past the first dungeon floor or having touched at least two encounters.
    /// For example, statuses Covered, NotCovered and Cleared reach a count of 2 on the third one
    /// and return true, while a single Covered encounter returns false.
    /// </summary>
    private bool QuestHasProgress()
    {
        int encsCoveredCount = 0;

        if( isDungeon )
        {
            if( infoDungeon.currentFloor != 0 )
                return true;
        }

        foreach( var e in Floor.dungeonQuests )
        {
            if( e.status != QuestStatus.NotCovered )
            {
                encsCoveredCount++;
                if( encsCoveredCount - 1 > 0 ) //they must have at least two covered encounters to claim his reward
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects every encounter whose status differs from iniStats and appends an UpdateQuest
    /// request with those statuses and any loot. It then writes the new statuses into iniStats, so
    /// a second call sends only newer changes. It never sends, and a later Send or OnComplete
    /// flushes the request.
    /// </summary>
    public void UpdateQuestProgress( bool visible )
    {
        print( " ============================>>> UpdateQuestProgress <<<============================ " );

        Dictionary<string, int> result = new Dictionary<string, int>();

        foreach( DungeonQuest quest in Floor.dungeonQuests )
        {
            if( iniStats[quest.Id.ToString()] != ( int )quest.status )
            {
                result.Add( quest.Id.ToString(), ( int )quest.status );
            }
        }

        if( result.Count != 0 )
        {
            print( " ============================>>> Updating " + result.Count + " encounters!" );

            UnifiedRequest r = UnifiedRequest.Instance;
            r.AppendRequest( RequestMode.UpdateQuest );
            r.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
            r.AppendInputField( InputParam.QuestID, QuestID );

            print( "UpdateQuestProgress , lootItems.Count : " + lootItems.Count );

            if( lootItems.Count != 0 )
                r.AppendInputField( InputParam.LootItems, lootItems );

            EncUpdatedStatusList encList = new EncUpdatedStatusList();
            foreach( KeyValuePair<string, int> kv in result )
            {
                encList.Add( new EncUpdatedStatus( kv.Key, kv.Value ) );
            }

            r.AppendInputField( InputParam.EncountersStatus, encList );
            r.AppendInputField( InputParam.QuestID, QuestID );

            // When visible is false, the Show option bit is OR-ed into the shared request's
            // options.
            if( !visible ) r.Options |= SagaRequest.Options.Show;

            //update status manually

            foreach( DungeonQuest quest in Floor.dungeonQuests )
            {
                if( iniStats[quest.Id.ToString()] != ( int )quest.status )
                {
                    iniStats[quest.Id.ToString()] = ( int )quest.status;
                }
            }
        }
    }

    /// <summary>
    /// Acts only after a trap or potion use. It builds the battle data from the current slots and
    /// the used items, logs each item, clears the used-item map so nothing is reported twice, and
    /// appends UseItems without sending.
    /// </summary>
    public void SaveUnitsState()
    {
        print( " --------------->>> SaveUnitsState " + trapApplied );
        if( trapApplied || SquadUsePotionPopUp.self.usedItems.Count != 0 )
        {
            NotifyBattleData saveData = new NotifyBattleData();
            saveData.PlayerId = PlayerInfo.sharedInstance.playerId.ToString();
            saveData.Units = RequestTempleUpdateUnitStats.CreateNotifyBattleUnitDataList( battleSlots );

            ItemRefList list = new ItemRefList();
            foreach( KeyValuePair<string, int> kv in SquadUsePotionPopUp.self.usedItems )
            {
                list.Add( new ItemRef( kv.Key, kv.Value ) );
                GoogleAnaliticsComponent.Instance.LogEvent( "consumable_use", "party", kv.Key, kv.Value );
            }

            saveData.ItemsUsed = list;

            SquadUsePotionPopUp.self.usedItems.Clear();

            UnifiedRequest.Instance.AppendRequest( RequestMode.UseItems );
            UnifiedRequest.Instance.AppendInputField( InputParam.NotifyBattleData, saveData );
        }
    }

    /// <summary>
    /// leaveQuest and completeQuest are read by the OnComplete hook registered in
    /// requestTopMenuData to decide whether the started quest key is removed.
    /// </summary>
    private bool leaveQuest = false;
    private bool completeQuest = false;
    /// <summary>
    /// Only marks the flag and appends the request, and the caller decides when it is sent.
    /// </summary>
    private void LeaveQuest()
    {
        leaveQuest = true;
        UnifiedRequest r = UnifiedRequest.Instance;
        r.AppendRequest( RequestMode.LeaveQuest );
        r.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
        r.AppendInputField( InputParam.QuestID, QuestID );
    }

    private void CompleteQuest()
    {
        completeQuest = true;
        UnifiedRequest r = UnifiedRequest.Instance;
        r.AppendRequest( RequestMode.CompleteQuest );
        r.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
        r.AppendInputField( InputParam.QuestID, QuestID );
    }
    #endregion

    private static boolDel nx;

    /// <summary>
    /// Dispatches the scene's button actions, most of which just hide their popup.
    /// </summary>
    public void ButtonClick( AdventuresButton.Action action )
    {
        switch( action )
        {
            case AdventuresButton.Action.Fight:

                AEPopup.GetPopUpByID( "ambush" ).Hide();
                // Fight hides the ambush and replays a click on the encounter whose cover was last
                // used.
                QuestEncounterCoverButton.current.encUI.Autoclick();

                break;
            case AdventuresButton.Action.DismissAmbush:
                AEPopup.GetPopUpByID( "ambush" ).Hide();

                break;
            case AdventuresButton.Action.DismissTreasure:
                AEPopup.GetPopUpByID( "treasure" ).Hide();

                break;
            case AdventuresButton.Action.DismissDefeat_Leave:
                AEPopup.GetPopUpByID( "defeat" ).Hide();

                break;
            case AdventuresButton.Action.Explore:
                {
                    // Explore needs enough stamina and a cover that is not Blocked. Stamina is
                    // deducted at once, the cover is deactivated, and after 0.125 seconds it is
                    // marked Discovered. Any other case asks for a stamina refill.
                    if( StaminaManager.Instance.Stamina >= StaminaCost && QuestEncounterCoverButton.current.State != QuestEncounterCoverButton.Status.Blocked )
                    {
                        StaminaManager.Instance.Stamina -= StaminaCost;
                        QuestEncounterCoverButton.current.Active = false;
                        TweenEngine.Instance.InvokeDelayed( () =>
                        {
                            QuestEncounterCoverButton.current.State = QuestEncounterCoverButton.Status.Discovered;
                            return false;
                        }, 0.125f );
                    }
                    else
                    {
                        AETopMenuStamina.RefillStaminaRequest();
                    }
                }
                break;
            case AdventuresButton.Action.DismissExplore:
                AEPopup.GetPopUpByID( "explore" ).Hide();

                break;
            case AdventuresButton.Action.DismissLeave:

                AEPopup.GetPopUpByID( "leave" ).Hide();

                break;
            case AdventuresButton.Action.DismissLeave_Leave:

                // Subscribing before Hide makes pop_leave_on_did_hide run once the hide finishes.
                AEPopup po = AEPopup.GetPopUpByID( "leave" );
                po.OnDidHide += pop_leave_on_did_hide;
                po.Hide();

                break;
            case AdventuresButton.Action.DismissTrap:
                Tooltip tooltip = Tooltip.FindByID( "trap" );
                if( tooltip != null ) tooltip.Hide();
                AEPopup.GetPopUpByID( "trap" ).Hide();
                break;

            case AdventuresButton.Action.DismissCompleteQuest:
                AdventureQuestCompletePopUp.self.Hide();
                break;

            case AdventuresButton.Action.DismissAlarmStart:
                AEPopup.GetPopUpByID( "alarm_start" ).Hide();
                break;

            case AdventuresButton.Action.DismissAlarmEnd:
                AEPopup.GetPopUpByID( "alarm_end" ).Hide();
                break;

            case AdventuresButton.Action.DismissTeleport:
                AdventureTeleportPopup.self.Hide();
                break;

            case AdventuresButton.Action.DoTeleport:
                AdventureTeleportPopup.self.Hide();
                // The gem price is checked and deducted locally before the request. Progress is
                // queued so it goes out with the Teleport request.
                if( AETopMenuGems.self.Gems >= AdventureTeleportPopup.self.Price )
                {
                    Teleported = true;
                    AETopMenuGems.self.UpdateGems( AETopMenuGems.self.Gems - AdventureTeleportPopup.self.Price, true );
                    UpdateQuestProgress( true );

                    UnifiedRequest.Instance.AppendRequest( RequestMode.Teleport );
                    UnifiedRequest.Instance.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
                    UnifiedRequest.Instance.AppendInputField( InputParam.QuestID, QuestID );
                    UnifiedRequest.Instance.Send( data =>
                    {
                        // The teleport destination (quest id, name id, floor and floor count) is
                        // stored in UserPrefs, and the started quest key is removed before the Map
                        // scene loads.
                        UserPrefs.SetStringWithKey( UserPrefsKey.key_dungeon_teleported_id, QuestID );
                        UserPrefs.SetStringWithKey( UserPrefsKey.key_dungeon_teleported_tid, infoDungeon.nameId );
                        UserPrefs.SetIntWithKey( UserPrefsKey.key_dungeon_teleported_floor, CurrentFloor );
                        UserPrefs.SetIntWithKey( UserPrefsKey.key_dungeon_teleported_floor_count, infoDungeon.floorCount );
                        UserPrefs.RemoveKey( UserPrefsKey.key_started_quest_id );
                        GoogleAnaliticsComponent.Instance.LogEvent( "currency_gems", "spent", "service_portal", AdventureTeleportPopup.self.Price );
                        GA.FirstPurchaseForGemsAndAfterGemsPurchase( "service_portal", AdventureTeleportPopup.self.Price );
                        Utils.LoadLevelAsync( "Map", false );
                    } );

                }
                else
                {
                    AENoFunds.self.Show( AENoFunds.Mode.Gems );
                }
                break;

            case AdventuresButton.Action.OpenTeleportPopup:
                // Reads infoDungeon, which is valid here because on_squad_receive offers the
                // Teleport button only for dungeons.
                AdventureTeleportPopup.self.ShowWithPrice( infoDungeon.teleportPrice );
                break;

            // Descend queues progress, unit state and the next-floor request, registers Exit for
            // when the request completes, then calls EnterMap.
            case AdventuresButton.Action.Descend:

                AEPopup.GetPopUpByID( "descend" ).Hide();
                UpdateQuestProgress( true );

                SaveUnitsState();

                UnifiedRequest.Instance.AppendRequest( RequestMode.DungeonGoNextFloor );
                UnifiedRequest.Instance.AppendInputField( InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString() );
                UnifiedRequest.Instance.AppendInputField( InputParam.QuestID, QuestID );
                UnifiedRequest.Instance.OnComplete( ( UnifiedRequest.Output data ) =>
                {
                    Exit();
                } );
                EnterMap();

                break;
            case AdventuresButton.Action.DismissDescend:

                AEPopup.GetPopUpByID( "descend" ).Hide();

                break;


            case AdventuresButton.Action.DismissInventoryFull:

                AEPopup.GetPopUpByID( "inv_full" ).Hide();

                break;

            case AdventuresButton.Action.ShowTrapDetails:
                tooltip = Tooltip.FindByID( "trap" );
                if( tooltip != null )
                    tooltip.Hide();

                break;
            case AdventuresButton.Action.ShowTrapMain://not used
                break;
            case AdventuresButton.Action.FloorClearedDismiss:
                AEPopup.GetPopUpByID( "floor_cleared" ).Hide();
                break;
            case AdventuresButton.Action.QuestCompleteNotClear_Leave:
                GoogleAnaliticsComponent.Instance.LogEvent( "continue_explore", gaQuestEventCategory, "no" );
                AEPopup.GetPopUpByID( "quest_complete_not_clear" ).Hide();
                // Choosing to leave replays the LeaveQuestComplete fast menu button, so it follows
                // the same path as leaving a completed quest.
                FastMenuButton.GetByAction( FastMenuButton.Action.LeaveQuestComplete ).PerformClick();
                break;
            case AdventuresButton.Action.QuestCompleteNotClear_Stay:
                GoogleAnaliticsComponent.Instance.LogEvent( "continue_explore", gaQuestEventCategory, "yes" );
                AEPopup.GetPopUpByID( "quest_complete_not_clear" ).Hide();
                break;
            case AdventuresButton.Action.TrapImmuneDismiss:

                AEPopup.GetPopUpByID( "trap_immune" ).Hide();
                break;
        }
    }

    /// <summary>
    /// Runs every frame while timerStarted is positive. When the end passes, it stops, stores the
    /// ended flag and shows alarm_end. Otherwise it formats the remaining time as HH:MM:SS with
    /// white separators. For example, 3725000 ms gives 3725 s, which is 1 h, 2 min and 5 s, shown
    /// as "01:02:05".
    /// </summary>
    private void update_timer()
    {
        if( timerStarted > 0 )
        {
            long current = ALTEVEL.Utils.Miliseconds;
            long end_time = timerStarted + timerLength;
            if( end_time < current )
            {
                timerStarted = -1;
                UserPrefs.SetBoolWithKey( UserPrefsKey.key_dungeon_timer_ended, true );
                AEPopup.GetPopUpByID( "alarm_end" ).Show();
                GoogleAnaliticsComponent.Instance.LogEvent( "dungeon_timer", "elapsed", QuestID );
            }
            else
            {
                int f = ( int )( ( end_time - current ) * 0.001f );
                int Hours = Mathf.FloorToInt( f / 3600f );
                f = f - ( Hours * 3600 );
                int Minutes = Mathf.FloorToInt( f / 60 );
                f = f - ( Minutes * 60 );
                int Seconds = f;
                string txt = String.Format( "{0}{3}{1}{3}{2}", Hours < 10 ? "0" + Hours : Hours.ToString(), Minutes < 10 ? "0" + Minutes : Minutes.ToString(), Seconds < 10 ? "0" + Seconds : Seconds.ToString(), "<#ffffff>:</color>" );
                if( lb_qtimer.gameObject.activeInHierarchy )
                    lb_qtimer.text = txt;
                if( lb_qpoptimer.gameObject.activeInHierarchy )
                    lb_qpoptimer.text = txt;
            }
        }
    }

    /// <summary>
    /// Returns true when a level-up happens. For example, with exp_max 100 and 130 current
    /// experience, the leftover 30 becomes the new current value, the level goes up, stamina max is
    /// reloaded and refilled, and the method calls itself to check 30 against the next level. A
    /// missing level entry returns false.
    /// </summary>
    bool RefreshLevelPanel( bool animated )
    {
        expAnimTime = animated ? 0.2f : 0.01f;

        PlayerLevel levelInfo = AETopMenu.self.Info.GetCurrentLevelData();
        if( levelInfo == null ) return false;
        int expMin = ( int )levelInfo.exp_min;
        int expMax = ( int )levelInfo.exp_max;

        if( AETopMenu.self.Info.experienceCurrent >= expMax )
        {
            int leftover = AETopMenu.self.Info.experienceCurrent - expMax;
            AETopMenu.self.Info.experienceCurrent -= leftover;

            print( " UPDATE LEVEL PANEL >>>>>>[LEVEL UP]<<<<<< expMin : " + expMin + " ,expMax : " + expMax + " ,experienceCurrent : " + AETopMenu.self.Info.experienceCurrent );

            AETopMenu.self.Info.experienceCurrent = leftover;

            GoogleAnaliticsComponent.Instance.LogEvent( "levelup", "player", "level_" + (AETopMenu.self.Info.level + 1) );

            // Gem holdings are logged per level only while the gem purchase count stored in
            // UserPrefs is 0.
            if( UserPrefs.GetIntByKey( UserPrefsKey.key_gems_purchase_count ) == 0 )
            {

                GoogleAnaliticsComponent.Instance.LogEvent( "stats_gems_owned",
                    "level_" + (AETopMenu.self.Info.level + 1),
                    Utils.GemsBucket( AETopMenuGems.self.Gems ) );
            }

            UserPrefs.SetBoolWithKey( UserPrefsKey.key_did_purchase_gems_this_level, false );

            AETopMenu.self.Info.level++;
            StaminaManager.Instance.StaminaMax = AETopMenu.self.Info.GetCurrentLevelData().stamina_max;
            StaminaManager.Instance.Stamina = StaminaManager.Instance.StaminaMax;
            RefreshLevelPanel( true );
            AETopMenuLevel.self.UpdateData();
            LevelUpAnimHandler.Instance.Play( AETopMenu.self.Info.level, level_up_anim_complete );
            return true;
        }

        print( " UPDATE LEVEL PANEL expMin : " + expMin + " ,expMax : " + expMax + " ,experienceCurrent : " + AETopMenu.self.Info.experienceCurrent );
        AETopMenuLevel.self.UpdateData();
        return false;
    }

    /// <summary>
    /// After a level-up, a rank change plays its own animation first. Both paths end in
    /// quest_complete_not_clear when the quest is complete.
    /// </summary>
    void level_up_anim_complete()
    {
        if( Ranking.RankChanged() )
        {
            Ranking.UpdateRank();
            RankUpAnimHandler.Instance.del_OnFinished = rank_up_anim_complete;
            RankUpAnimHandler.Instance.Show( Ranking.CurrentRank );
        }
        else
        {
            if( QuestComplete )
            {
                quest_complete_not_clear();
            }
        }
    }

    void rank_up_anim_complete()
    {
        AETopMenu.self.UpdateStatusBar();
        if( QuestComplete )
        {
            quest_complete_not_clear();
        }
    }

    /// <summary>
    /// Stores the quest data, sets the icon, music and labels for the quest kind, copies the grid
    /// size before init_encounters needs it, builds the grid and resizes the backgrounds.
    /// </summary>
    private void on_quest_receive( EnterQuestData data )
    {
        if( isDungeon )
        {
            quest_icon.SetSprite( "a162" );
            lb_quest_dificulty.gameObject.SetActive( false );
            infoDungeon = data.DungeonInfo;
            // The floor label is one-based. For example, currentFloor 0 of 3 shows "1/3" after the
            // localized floor word.
            lb_quest_floor.text = LocalLang.findTextWithStringId( "adv_lb_floor" ) + " " + ( infoDungeon.currentFloor + 1 ) + "/" + infoDungeon.floorCount;
            AESoundManager.Instance.PlayMusic( LastFloor ? 13 : 7, true );
        }
        else
        {
            infoAdventure = data.AdventureInfo;

            if( infoAdventure.Type == QuestType.Campaign )
            {
                quest_icon.SetSprite( "a161" );
                lb_quest_dificulty.gameObject.SetActive( false );
                // Chooses one of two track numbers with even odds.
                AESoundManager.Instance.PlayMusic( UnityEngine.Random.value > 0.5f ? 8 : 10, true );
            }
            else
            {
                int[] arr = { 9, 11, 12 };
                // Random.Range with integer bounds excludes the upper bound, so each of the three
                // track numbers can be picked.
                AESoundManager.Instance.PlayMusic( arr[UnityEngine.Random.Range( 0, arr.Length )], true );

                lb_quest_dificulty.gameObject.SetActive( true );
                switch( infoAdventure.Difficulty )
                {
                    case QuestDifficulty.Easy:
                        quest_icon.SetSprite( "a158" );
                        lb_quest_dificulty.text = LocalLang.findTextWithStringId( "map_quest_dificulty_easy" );
                        break;
                    case QuestDifficulty.Medium:
                        quest_icon.SetSprite( "a160" );
                        lb_quest_dificulty.text = LocalLang.findTextWithStringId( "map_quest_dificulty_medium" );
                        break;
                    case QuestDifficulty.Hard:
                        quest_icon.SetSprite( "a159" );
                        lb_quest_dificulty.text = LocalLang.findTextWithStringId( "map_quest_dificulty_hard" );
                        break;
                    default:
                        lb_quest_dificulty.text = infoAdventure.Difficulty.ToString();
                        break;
                }
            }
        }

        _rows = Floor.height;
        _cols = Floor.width;

        Utils.print( "QUEST STATUS : " + ( isDungeon ? infoDungeon.status : infoAdventure.status ) );

        lb_qtitle.text = LocalLang.findTextWithStringId( isDungeon ? infoDungeon.nameId : infoAdventure.name );

        init_encounters();

        // 107 units per cell. For example, a 4 by 3 floor gives 428 by 321, which becomes 448 by
        // 341 for the first background and 458 by 351 for the second.
        const float ww = 107 + 0;
        enc_bg1.dimensions = new Vector2( Floor.width * ww, Floor.height * ww ) + Vector2.one * 20;
        enc_bg2.dimensions = new Vector2( Floor.width * ww, Floor.height * ww ) + Vector2.one * 30;
    }

    /// <summary>
    /// Equips units from the inventory, builds the battle slots, fills the squad view and sets the
    /// fast menu. The first button is QuestComplete or Leave depending on QuestComplete, and only
    /// dungeons get Teleport.
    /// </summary>
    void on_squad_receive()
    {
        Utils.SetUnitsEquipment( party.units, inventory.items );
        battleSlots = bsc.calcStats( party.units, party.Actions );
        UpdateSquadUI();
        if( isDungeon )
        {
            FastMenu.self.SetButtons( QuestComplete ? FastMenuButton.Action.QuestComplete : FastMenuButton.Action.Leave,
                    FastMenuButton.Action.Squad,
                    FastMenuButton.Action.Inventory,
                    FastMenuButton.Action.Teleport,
                    FastMenuButton.Action.Settings );
        }
        else
        {
            FastMenu.self.SetButtons( QuestComplete ? FastMenuButton.Action.QuestComplete : FastMenuButton.Action.Leave,
                FastMenuButton.Action.Squad,
                FastMenuButton.Action.Inventory,
                FastMenuButton.Action.Settings );
        }
    }
}
