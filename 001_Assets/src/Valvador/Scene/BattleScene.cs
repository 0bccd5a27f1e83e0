/*
 * Runs a battle scene from start to finish. init loads player info, binds the BattleController and
 * BattleHandler singletons to components on this object, subscribes to battle events and starts
 * the async resource loader, whose OnFinished marks the scene ready. initDelayed reads the
 * BattleInfo passed as scene user data, stores a copy and hands it to the flow graph. If no
 * BattleInfo arrived, an error dialog that leads back to Map appears once the loader hides. During
 * play, monster kills add experience, gems and items to battleInfo, and the public string methods
 * serve as debug console commands.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga;
using Saga.Common;
using Saga.Utils;
using Saga.Database.Entities;
using ALTEVEL;


public class BattleScene : FlowgraphScene, IResourceAsyncLoaderListener
{
    /// <summary>
    /// Stays null until initDelayed reads it from the scene manager's user data; Mode, OnUnitKilled
    /// and OnLoaderVisibilityChanged all check for that null.
    /// </summary>
    public BattleInfo battleInfo;

    /// <summary>
    /// Must be assigned before init runs, since init registers this scene on it and starts loading
    /// without checking it.
    /// </summary>
    public ResourseAsyncLoaderController resourceAsyncLoader;

    public BattleScene()
    {
    }

    // member helpers
    public BattleMode Mode { get { return battleInfo != null ? battleInfo.mode : 0; } }

    public override void init()
    {
        base.init();

        PlayerInfo.sharedInstance.Load();

        // Keeps a singleton that is already set; otherwise takes the component from this
        // GameObject. If that is missing too, init returns before callbacks are wired or loading
        // starts, so OnFinished never reaches setReady.
        if (BattleController.Instance == null)
        {
            BattleController.Instance = GetComponent<BattleController>();
            if (BattleController.Instance == null)
            {
                GameConsole.LogError("Please add a battle controller first!");
                return;
            }
        }

        if (BattleHandler.Instance == null)
        {
            BattleHandler.Instance = GetComponent<BattleHandler>();
            if (BattleHandler.Instance == null)
            {
                GameConsole.LogError("Please add a battle handler first!");
                return;
            }
        }

        // Depends on BattleHandler.Instance set by the checks above, since it subscribes to that
        // object's events.
        initializeCallbacks();

        // Registering before StartLoad lets OnProgressChanged and OnFinished reach this scene, and
        // OnFinished is what calls setReady.
        resourceAsyncLoader.registerListener(this);
        resourceAsyncLoader.StartLoad();
    }

    /// <summary>
    /// Restores static state the battle changes: normal time scale and the per-battle overrides on
    /// the victory panel, charge bar and slot selection. This keeps them from carrying into the
    /// next scene before the base class tears down.
    /// </summary>
    public override void dealloc()
    {
        Time.timeScale = 1.0f;

        UIPanelVictory.overrideNextSceneId = null;
        TempChargeBar.specificMonsterForCharge = null;
        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Saga.Common.Slots.FIRST;

        base.dealloc();
    }

    public override void initDelayed()
    {
        // Applies the player's stored time scale, which dealloc resets to 1.
        Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();

        battleInfo = SceneManager.sharedManager.userData as BattleInfo;
        if (battleInfo == null)
        {
            GameConsole.LogError("Battle info is null!\nTrying to retreive a saved one...");

            // The scene is still marked ready; the missing data is reported later by
            // OnLoaderVisibilityChanged once the loader is hidden.
            setReady();
        }
        else
        {
            // The serialized battle info goes to PlayerPrefs and, in the editor, to
            // StreamingAssets; each battle overwrites the previous copy.
            string strDebug = battleInfo.ToString();
            PlayerPrefs.SetString("last_battle_info_pve", strDebug);

            if (Application.isEditor)
            {
                File.WriteAllText(Application.dataPath + "/StreamingAssets/last-battle-info.json", strDebug);
            }

            // Makes the battle info available to flow graph nodes under the key battleInfo.
            graph.setDataValue("battleInfo", battleInfo);

            //set me active
            if(this.battleInfo.mode != BattleMode.PVE)
                BattleController.Instance.battlePanel.panelPvP.SetActive(true);
            else
                BattleController.Instance.battlePanel.panelPvP.SetActive(false);
        }

        base.initDelayed();
    }

    public override void OnLoaderVisibilityChanged(bool value)
    {
        base.OnLoaderVisibilityChanged(value);

        // Reacts only when the loader becomes hidden and no battle info arrived.
        if (value == false && battleInfo == null)
        {
            PanelDialog panelError = PanelManager.findAllDialogs("popUpBattleError") as PanelDialog;

            if (panelError)
            {
                // Removing before adding keeps exactly one handler attached if this runs more than
                // once.
                panelError.OnPanelResult -= OnPanelErrorResult;
                panelError.OnPanelResult += OnPanelErrorResult;

                PanelManager.showAllDialogs("popUpBattleError");
            }
        }
    }

    void OnPanelErrorResult(DialogResult result)
    {
        PanelDialog panelError = PanelManager.findAllDialogs("popUpBattleError") as PanelDialog;
        if (panelError)
        {
            panelError.OnPanelResult -= OnPanelErrorResult;

            // Any dialog result detaches the handler and returns to the Map scene with no user
            // data.
            SceneManager.sharedManager.changeSceneAsync("Map", null);
        }
    }

    public override void onPause(bool pause)
    {
        base.onPause(pause);
    }

    void OnTurnEnded(Relation turn)
    {
    }

    /// <summary>
    /// Only monster deaths count: the caster's kill record rises by one for that monster's id,
    /// level and boss type, and the monster's exp goes into battleInfo. Each reward is then handled
    /// with its list index passed to the loot-dropped event.
    /// </summary>
    void OnUnitKilled(BattleSlotBase caster, BattleSlotBase target)
    {
        if (this.battleInfo == null)
        {
            Debug.LogError("Battle Info is NULL?! Ask Tomas!");
            return;
        }

        if (target.Fraction == Fractions.MONSTER)
        {
            caster.kills.addOrIncreaseDataCount(target.Entity.CharacterID, target.Fraction, target.Relation, 1, target.AsMonster.Unit.Level, target.AsMonster.Unit.bossType);
            if (battleInfo != null)
            {
                battleInfo.addExperience(target.exp);
            }

            for (int i = 0; i < target.Entity.Rewards.Count; ++i)
            {
                InventoryItemInfo reward = target.Entity.Rewards[i];

                // Item stacks count only as premium currency, adding count times stack size in
                // gems (5 per unit with 3 items gives 15), and other item stacks fire no loot
                // event. Every non-stack reward goes into ItemsGained.
                if (reward.itemType == RewardItemType.ItemStack)
                {
                    if (reward.currency != null && reward.currency.currencyType == CurrencyType.Premium)
                    {
                        battleInfo.addGems(reward.currency.count * reward.itemCount);

                        BattleHandler.Instance.callLootDropped(target, reward, i);
                    }
                }
                else
                {
                    battleInfo.ItemsGained.Add(reward);

                    BattleHandler.Instance.callLootDropped(target, reward, i);
                }
            }
        }
    }

    void OnUnitDraggingEnded(BattleSlotBase unit)
    {
        BattleController.Instance.resetUI();
    }

    /// <summary>
    /// Runs once: on the first battle panel state change it unsubscribes itself and hides the
    /// generic loading panel.
    /// </summary>
    void OnSetModeCalled(Relation turn)
    {
        BattlePanel.OnStateChangedEvent -= OnSetModeCalled;

        UILoadPanel.ForceHide(SceneLoadShowType.Generic);
    }

    /// <summary>
    /// Pausing is handed to the flow graph by syncing its OnPause node with Sync.
    /// </summary>
    public void OnButtonMenu()
    {
        // ne trecem in modul de pauza a jocului

        graph.syncNodes("OnPause", "Sync");
    }

    /// <summary>
    /// Subscribes to the static BattlePanel event and four BattleHandler events; of these handlers
    /// only OnSetModeCalled removes itself.
    /// </summary>
    private void initializeCallbacks()
    {
        BattlePanel.OnStateChangedEvent += OnSetModeCalled;
        BattleHandler.Instance.OnTurnEnded += OnTurnEnded;
        BattleHandler.Instance.OnUnitKilled += OnUnitKilled;
        BattleHandler.Instance.OnUnitDraggingEnded += OnUnitDraggingEnded;
        BattleHandler.Instance.OnTurnSkipped += Instance_OnTurnSkipped;
    }

    /// <summary>
    /// When the player's own turn is skipped, clears the pending choice; a selected caster slot
    /// takes priority, so at most one of slot or item is deselected.
    /// </summary>
    void Instance_OnTurnSkipped(Relation turn)
    {
        if (turn == Relation.CASTER)
        {
            if (BattleController.Instance.SelectedSlot)
            {
                BattleController.Instance.DeselectCaster();
            }
            else if (BattleController.Instance.SelectedItem != null)
            {
                BattleController.Instance.DeselectItem();
            }
        }
    }

    //--------- DEBUG CONSOLE COMMANDS ---------

    public string monsterSkinScale(string[] parts)
    {
        // With an argument, sets the static monster scale offset, passing 0 as the fallback to
        // toFloat; it always replies with the current value.
        if (parts != null && parts.Length > 0)
        {
            BattleSlotMonster.offsetScale = Saga.Utils.Convert.toFloat(parts[0], 0f);
        }

        return "monsterSkinScale = " + BattleSlotMonster.offsetScale;
    }

    public string win(string[] parts)
    {
        // Debug command that forces a victory. It clears the turn, builds per-player stats,
        // recomputes rewards from every opponent and reports the finished battle to the server. It
        // returns right away, and Map opens with a Won result only when the response callback
        // runs.
        BattleController.Instance.battlePanel.setTurn(Relation.NONE);

        // -- players --

        NotifyBattleUnitDataList playerStatistics = new NotifyBattleUnitDataList();

        BattleSlots player_slots = BattleController.Instance.AllSlots.WithRelation(Relation.CASTER);
        foreach (BattleSlotBase player_slot in player_slots)
        {
            // -- all player stats --

            PersistentStatList playerStats = new PersistentStatList();
            // Only health is recorded per unit; effects whose action is an active or passive
            // special skill and is a PersistentAction are reported as that unit's actions.
            playerStats.setStatValue(SkillStats.HEALTH, player_slot.statsRel.HP);

            // -- all player actions --

            PersistentActionList playerActions = new PersistentActionList();

            EffectList effects = player_slot.effects;
            foreach (Effect effect in effects)
            {
                if (effect.action.Type == SkillTypes.ACTIVE_SPECIAL_SKILL || effect.action.Type == SkillTypes.PASSIVE_SPECIAL_SKILL)
                {
                    PersistentAction actSpecialSkill = effect.action as PersistentAction;
                    if (actSpecialSkill != null)
                    {
                        playerActions.Add(actSpecialSkill);
                    }
                }
            }

            // -- build --
            playerStatistics.Add(new NotifyBattleUnitData(
                player_slot.Entity.UnitID,
                player_slot.Slot,
                playerStats,
                playerActions,
                player_slot.kills,
                player_slot.Alive ? BattleController.Instance.battle.Experience : 0.0f,
                player_slot.Alive));
        }

        // -- rewards --

        BattleController.Instance.battle.GemsGained = 0;
        // The reset comes after the player loop, so each living unit above received the experience
        // gathered during play, while the notification below carries the total recomputed from
        // monster rewards.
        BattleController.Instance.battle.Experience = 0.0f;
        BattleController.Instance.battle.ItemsGained = new InventoryItemInfoList();

        BattleSlots monsters_slots = BattleController.Instance.AllSlots.WithRelation(Relation.OPONENT);
        foreach (BattleSlotBase monster_slot in monsters_slots)
        {
            foreach (InventoryItemInfo reward in monster_slot.Entity.Rewards)
            {
                // Unlike OnUnitKilled, this takes rewards from every opponent whether killed or
                // not. Experience rewards add their itemCount, and non-premium item stacks land in
                // ItemsGained.
                if (reward.itemType == RewardItemType.ItemStack && reward.currency != null && reward.currency.currencyType == CurrencyType.Premium)
                {
                    BattleController.Instance.battle.GemsGained += reward.currency.count * reward.itemCount;
                }
                else if (reward.itemType == RewardItemType.Experience)
                {
                    BattleController.Instance.battle.Experience += reward.itemCount;
                }
                else
                {
                    BattleController.Instance.battle.ItemsGained.Add(reward);
                }
            }
        }

        // -- notify --

        NotifyBattleData notifyBattle = new NotifyBattleData(
            (string)PlayerInfo.sharedInstance.playerId,
            BattleController.Instance.battle.MainQuestId,
            BattleController.Instance.battle.SubQuestId,
            BattleController.Instance.battle.Floor,
            0,
            BattleController.Instance.battle.GemsGained,
            BattleController.Instance.battle.Experience,
            playerStatistics);

        notifyBattle.ItemsGained = BattleController.Instance.battle.ItemsGained.ToItemRefList();
        notifyBattle.ItemsUsed = BattleController.Instance.battle.ItemsUsed;

        UnifiedRequest request = UnifiedRequest.Instance;
        request.AppendRequest(RequestMode.NotifyBattleFinished);
        request.AppendInputField(InputParam.NotifyBattleData, notifyBattle);
        // The callback never reads the server output; it always builds a Won result from the
        // controller's battle.
        request.Send(delegate(UnifiedRequest.Output outputData)
        {
            BattleResult result = new BattleResult();
            result.battleInfo = BattleController.Instance.battle;
            result.battleCompletionState = BattleCompletionState.Won;

            SceneManager.sharedManager.changeSceneAsync("Map", result);
        });

        return "win";
    }

    public string tutorial1(string[] parts)
    {
        string playerId = BattleController.Instance.battle.PlayerId;
        string questId = "adcbcd64-6664-4f85-829f-310bc722fcdb";
        string encounterId = "334006cd-e478-4ce0-9a0a-c12212ab1bb5";

        // Moves the tutorial to a fixed step, then starts a fixed quest and encounter through
        // battle with the current player id.
        TutorialStep step = TutorialStep.State_First;
        TutorialManager.Instance.SkipToStep(step);

        return battle(new string[]{questId, encounterId, playerId});
    }

    public string tutorial2(string[] parts)
    {
        string playerId = BattleController.Instance.battle.PlayerId;
        string questId = "bde39e64-6d27-45d9-9ea7-f637fc85f36e";
        string encounterId = "385ac73e-3646-47f5-8524-89eab88db199";

        // Same flow as tutorial1 with a different step and encounter; tutorial3 reuses this quest
        // id.
        TutorialStep step = TutorialStep.State_04_001;
        TutorialManager.Instance.SkipToStep(step);

        return battle(new string[]{questId, encounterId, playerId});
    }

    public string tutorial3(string[] parts)
    {
        string playerId = BattleController.Instance.battle.PlayerId;
        string questId = "bde39e64-6d27-45d9-9ea7-f637fc85f36e";
        string encounterId = "0e48a69c-524c-4520-aec0-52b1e32ca24e";

        TutorialStep step = TutorialStep.State_06_003;
        TutorialManager.Instance.SkipToStep(step);

        return battle(new string[]{questId, encounterId, playerId});
    }

    /// <summary>
    /// Opens a mailto link with the localized quest name as subject, escaped by MyEscapeURL, and
    /// the serialized battle as body. The reply is returned without knowing whether mail was sent.
    /// </summary>
    public string sendBattle(string[] parts)
    {
        string address = "qa.tester@example.com";

        string subject = MyEscapeURL(LocalLang.findTextWithStringId(BattleController.Instance.battle.QuestName));
        string body = BattleController.Instance.battle.ToString();

        Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);

        return "Email sent to " + address;
    }

    string MyEscapeURL(string url)
    {
        // Turns the + that EscapeURL uses for spaces into %20, so "Quest One" becomes
        // "Quest%20One".
        return WWW.EscapeURL(url).Replace("+","%20");
    }


    /// <summary>
    /// Missing arguments become empty strings. One request bundles explore, inventory and party
    /// queries, and the callback merges items and squad units into the explored BattleInfo. It then
    /// loads the PVE scene with that info, which initDelayed reads as user data.
    /// </summary>
    public string battle(string[] parts)
    {
        string questId = (parts.Length >= 1) ? parts[0] : string.Empty;
        string encounterId = (parts.Length >= 2) ? parts[1] : string.Empty;
        string playerId = (parts.Length >= 3) ? parts[2] : string.Empty;
        UnifiedRequest unifiedRequest = UnifiedRequest.Instance;
        unifiedRequest.AppendRequest(RequestMode.Explore);
        unifiedRequest.AppendRequest(RequestMode.PlayerInventory);
        unifiedRequest.AppendRequest(RequestMode.PlayerParty);
        unifiedRequest.AppendInputField(InputParam.PlayerID, playerId);
        unifiedRequest.AppendInputField(InputParam.QuestID, questId);
        unifiedRequest.AppendInputField(InputParam.EncounterID, encounterId);
        unifiedRequest.Send(delegate (UnifiedRequest.Output data)
        {
            BattleInfo battleInfo = data.Explore.battleInfo;
            battleInfo.PlayerItems = data.Inventory.items;
            battleInfo.PlayerUnits = data.Squad.units;
            SceneManager.sharedManager.changeSceneAsync(SceneIDs.PVE, battleInfo);
        });
        return "Loading battle. Please wait...";

    }

    // IResourceAsyncLoaderListener implementation

    public void OnStarted()
    {
    }

    /// <summary>
    /// In the normal path, finishing the load is what marks the scene ready; the debug timer is
    /// sent only while the tutorial is incomplete.
    /// </summary>
    public void OnFinished()
    {
        setReady();

        if (!TutorialManager.Instance.TutorialComplete)
        {
            DebugTimer.FinishAndSend();
        }
    }

    public void OnProgressChanged(float ratio)
    {
        // Asset loading fills only the first half of the load bar: a ratio of 0.6 shows 0.3.
        UILoadPanel.Current.progressBar.setValue(ratio * 0.5f);
    }
}
