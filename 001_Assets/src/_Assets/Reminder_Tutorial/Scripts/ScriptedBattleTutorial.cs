/*
 * Drives a scripted, step-by-step battle tutorial on top of the regular battle. When the allied
 * side first gets the turn, OnSetModeCalled checks the battle's SubQuestId and the current
 * TutorialStep, rearranges the allied slots, sets enemy cooldowns and moves the TutorialManager to
 * the tutorial's first step. Each step is shown after a half-second unscaled delay: either as a
 * message popup, whose Ok or Cancel leads to OnProceedTutorialStep or OnTutorialStepSkipped, or as
 * an interactive step that limits input with setUIState, highlights slots and chains one-shot
 * BattleHandler event handlers. The last handler of a chain calls OnTutorialStepDone, which
 * advances the manager, restores the UI mask saved by startTutorialStep and schedules the next
 * step. Hint balloons can dim the screen with an overlay and set Time.timeScale to 0, so all
 * timing here runs on unscaled time.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour that has to share its GameObject with a BattleTutorial component, which
/// OnSetModeCalled fetches with GetComponent. In the inspector it is wired to the battle buttons,
/// the overlay image, the background and the selector, arrow and balloon prefabs.
/// </summary>
public class ScriptedBattleTutorial : MonoBehaviour
{
    /// <summary>
    /// Name used both to look up the tutorial message popup in OnEnable and to open it with
    /// PanelManager.main.showDialog in showTutorialStep.
    /// </summary>
    public const string popupPanelMessage = "popUpTutorialMessage";

    /// <summary>
    /// Character ids that ensureFriendlyUnitSlots compares with each allied slot's
    /// Entity.CharacterID. Each tutorial quest passes them in a different order, which fixes the
    /// unit that stands in Center, TopLeft, TopRight and BottomLeft.
    /// </summary>
    const string characterSquireId = "char_t01_fght_sqr";
    const string characterArcherId = "char_t01_ran_huntr";
    const string characterPriestId = "char_t01_clr_prst";
    const string characterImpId = "char_t01_mag_imp";
    public Button buttonMenu;
    public Button buttonInventory;
    public Toggle buttonAutofight;
    public Button buttonSkip;
    public Button buttonInfo;
    /// <summary>
    /// Set while a balloon with the dimming overlay is up, when Time.timeScale is 0. Cleared by
    /// hideBaloonInfo or by showing a balloon without the overlay.
    /// </summary>
    bool isGamePaused = false;
    public Image overlayImage;
    public GameObject buttonInventoryGlow;
    /// <summary>
    /// Its enabled flag is driven by the Background bit of TutorialUIItem in setUIState and read
    /// back by saveUIState.
    /// </summary>
    public ITouchable2D background;
    /// <summary>
    /// Resolved in OnEnable through PanelManager, so any value set in the inspector is replaced
    /// there.
    /// </summary>
    public UIPanelTutorialMessage popupTutorialMessage;
    public GameObject unitSelectorPrefab;
    public GameObject unitTargetPrefab;
    public GameObject monsterSelectorPrefab;
    /// <summary>
    /// Indexed directly by the idx argument of showArrow. The steps use indexes 0, 1 and 2, so the
    /// array needs at least three entries.
    /// </summary>
    public GameObject[] arrowPrefabs;
    /// <summary>
    /// Indexed by the integer value of BaloonDirection: entry 0 is DOWN, 1 RIGHT, 2 LEFT, 3 UP and
    /// 4 DOWN_RIGHT. The order in the inspector must follow the enum.
    /// </summary>
    public GameObject[] baloonPrefabs;

    /// <summary>
    /// Only the most recent arrow and balloon are tracked; hideArrow and hideBaloonInfo destroy
    /// exactly these objects.
    /// </summary>
    GameObject lastArrow;
    GameObject lastBaloon;

    /// <summary>
    /// Step most recently begun by startTutorialStep, exposed through ActiveTutorialId.
    /// </summary>
    TutorialStep _ActiveTutorialId;
    /// <summary>
    /// Input mask captured by saveUIState when each interactive step starts, and reapplied by
    /// OnTutorialStepDone through restoreSaveUIState.
    /// </summary>
    TutorialUIItem savedItem;

    /// <summary>
    /// Together these two fields form a one-shot timer. showDelayedTutorialStep arms it for 0.5
    /// seconds, Update counts it down with unscaled time, and _showDelayedTutorialStep fires when
    /// it runs out and clears the flag.
    /// </summary>
    bool isDelayedTutorialStep = false;
    float timeDelayedTutorialStepLeft = 0.0f;

    /// <summary>
    /// A balloon target that was lifted under the overlay's parent, and the parent it came from.
    /// Both are needed to put the target back, and both are cleared once it is restored.
    /// </summary>
    Transform baloonSavedParent;
    RectTransform baloonSavedTarget;
    /// <summary>
    /// True while the current overlay balloon shows the hand icon. OnOverlayClicked ignores clicks
    /// then, so the player has to act on the highlighted control itself.
    /// </summary>
    bool isHand = false;
    float savedTimeScale = 1.0f;


    /// <summary>
    /// Markers created by selectUnit, selectTargetUnit and selectEnemy. The matching deselect
    /// methods destroy either all of them or the one at a given list index.
    /// </summary>
    List<GameObject> lastUnitSelector = new List<GameObject>();
    List<GameObject> lastUnitTarget = new List<GameObject>();
    List<GameObject> lastEnemySelector = new List<GameObject>();

    /// <summary>
    /// Compared with BattleController.Instance.battle.SubQuestId in OnSetModeCalled to decide which
    /// of the three scripted battles, if any, runs.
    /// </summary>
    public string tutorial1QuestId = "334006cd-e478-4ce0-9a0a-c12212ab1bb5";
    public string tutorial2QuestId = "385ac73e-3646-47f5-8524-89eab88db199";
    public string tutorial3QuestId = "0e48a69c-524c-4520-aec0-52b1e32ca24e";
    /// <summary>
    /// Item id the third tutorial relies on. OnSetModeCalled checks the player's battle items for
    /// it, and the inventory step leaves only the panel with this id clickable.
    /// </summary>
    public string itemResurectId = string.Empty;

    /// <summary>
    /// The slot properties are evaluated on every access through
    /// BattleController.Instance.AllSlots, filtered by relation and position. After moveSlot swaps
    /// Slot values, they already return the rearranged units. setUIState tests the enemy slots
    /// before use, while the ally slots are used unchecked.
    /// </summary>
    [HideInInspector]
    public BattleSlotBase slotUnitFront { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Allies).AtSlot(Slots.Center); } }
    [HideInInspector]
    public BattleSlotBase slotUnitFrontLeft { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Allies).AtSlot(Slots.TopLeft); } }
    [HideInInspector]
    public BattleSlotBase slotUnitFrontRight { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Allies).AtSlot(Slots.TopRight); } }
    [HideInInspector]
    public BattleSlotBase slotUnitBack { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Allies).AtSlot(Slots.BottomLeft); } }
    [HideInInspector]
    public BattleSlotBase slotEnemyFront { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Foes).AtSlot(Slots.Center); } }
    [HideInInspector]
    public BattleSlotBase slotEnemyFrontLeft { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Foes).AtSlot(Slots.TopLeft); } }
    [HideInInspector]
    public BattleSlotBase slotEnemyFrontRight { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Foes).AtSlot(Slots.TopRight); } }
    [HideInInspector]
    public BattleSlotBase slotEnemyBackLeft { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Foes).AtSlot(Slots.BottomLeft); } }
    [HideInInspector]
    public BattleSlotBase slotEnemyBackRight { get { return BattleController.Instance.AllSlots.WithRelation(Relation.Foes).AtSlot(Slots.BottomRight); } }
    public TutorialStep ActiveTutorialId { get { return _ActiveTutorialId; } set { _ActiveTutorialId = value; } }

    void OnEnable()
    {
        // Fetches the shared tutorial message popup; the as cast yields null if the popup found
        // under that name is not a UIPanelTutorialMessage.
        popupTutorialMessage = PanelManager.main.findPopUp(popupPanelMessage) as UIPanelTutorialMessage;

        // Removing before adding keeps a single OnSetModeCalled subscription, however often the
        // component is enabled again.
        BattlePanel.OnStateChangedEvent -= OnSetModeCalled;
        BattlePanel.OnStateChangedEvent += OnSetModeCalled;
    }

    void Start()
    {
        GameConsole.Log("ScriptedBattleTutorial Started!");
    }

    float pauseTimeElapsed = -1.0f;
    void Update()
    {
        if (isGamePaused && pauseTimeElapsed > -1.0f)
        {
            pauseTimeElapsed -= Time.unscaledDeltaTime;
            if (pauseTimeElapsed <= 0.0f)
            {
                pauseTimeElapsed = -1.0f;
                hideBaloonInfo();
            }
        }

        // The step delay uses Time.unscaledDeltaTime because an overlay balloon sets
        // Time.timeScale to 0; a scaled countdown would stand still while the game is frozen.
        if (isDelayedTutorialStep)
        {
            timeDelayedTutorialStepLeft -= Time.unscaledDeltaTime;
            if (timeDelayedTutorialStepLeft <= 0.0f)
            {
                _showDelayedTutorialStep();
            }
        }
    }

    void OnDisable()
    {
        // Drops the state-change subscription so a disabled component no longer reacts when the
        // allied side gets the turn.
        BattlePanel.OnStateChangedEvent -= OnSetModeCalled;

        // CancelInvoke stops any pending MonoBehaviour.Invoke calls on this component.
        CancelInvoke();
        GameConsole.Log("ScriptedBattleTutorial Disabled!");
    }

    void OnDestroy()
    {
        GameConsole.Log("ScriptedBattleTutorial Destroyed!");
    }

    /// <summary>
    /// Returns the CharacterID of the allied unit at the given position, or an empty string when
    /// getBattleSlotBySlot finds no slot there.
    /// </summary>
    string getCharacterId(Slots slot)
    {
        BattleSlotBase bs = getBattleSlotBySlot(Relation.Allies, slot);
        if (bs != null)
        {
            return bs.Entity.CharacterID;
        }

        return string.Empty;
    }

    /// <summary>
    /// Searches the four allied positions in the order Center, TopLeft, TopRight, BottomLeft.
    /// Returns the first position holding the given character, or Slots.None if none does.
    /// </summary>
    Slots findSlotForCharacterId(string id)
    {
        Slots[] slots = new Slots[] { Slots.Center, Slots.TopLeft, Slots.TopRight, Slots.BottomLeft };

        for (int i = 0; i < 4; i++)
        {
            if (getCharacterId(slots[i]) == id)
            {
                return slots[i];
            }
        }

        return Slots.None;
    }

    /// <summary>
    /// Walks the four positions in the same order; wherever the unit there is not the wanted one,
    /// it swaps that slot with the slot that holds the wanted character. Because the slot
    /// properties are looked up afresh, each swap is seen by later iterations. Example: Center
    /// holds characterArcherId, TopLeft holds characterSquireId, and the squire is wanted first.
    /// Iteration 0 finds TopLeft and swaps, so iteration 1 then checks the archer now at TopLeft.
    /// </summary>
    void ensureFriendlyUnitSlots(string unit0, string unit1, string unit2, string unit3)
    {
        string[] unitIds = new string[] { unit0, unit1, unit2, unit3 };
        Slots[] slots = new Slots[] { Slots.Center, Slots.TopLeft, Slots.TopRight, Slots.BottomLeft };

        for (int i = 0; i < 4; i++)
        {
            if (getCharacterId(slots[i]) != unitIds[i])
            {
                // Each wanted id has to be present among the four allied slots; a Slots.None
                // result makes getBattleSlotBySlot return null for moveSlot.
                Slots foundSlot = findSlotForCharacterId(unitIds[i]);
                moveSlot(getBattleSlotBySlot(Relation.Allies, slots[i]), getBattleSlotBySlot(Relation.Allies, foundSlot));
            }
        }
    }

    /// <summary>
    /// Exchanges two battle slots in three steps: first their logical Slot values, then their
    /// transform parents, then their world positions.
    /// </summary>
    void moveSlot(BattleSlotBase battleSlotFrom, BattleSlotBase battleSlotTo)
    {
        GameConsole.LogErrorFormat("TUTORIAL: Swapping slot for unit {0} with {1}", battleSlotFrom.Title, battleSlotTo.Title);

        Slots originalFromSlot = battleSlotFrom.Slot;

        battleSlotFrom.Slot = battleSlotTo.Slot;
        battleSlotTo.Slot = originalFromSlot;

        Transform parentFrom = battleSlotFrom.transform.parent;
        Transform parentTo = battleSlotTo.transform.parent;

        // SetParent with worldPositionStays true keeps each object where it is on screen until the
        // explicit positions below are applied.
        battleSlotFrom.transform.SetParent(parentTo, true);
        battleSlotTo.transform.SetParent(parentFrom, true);

        Vector3 positionFromInParent = battleSlotFrom.transform.position;
        Vector3 positionFromInBS = BattleController.getPositionForUnitAndSlot(battleSlotFrom, battleSlotFrom.Slot);
        Vector3 positionToInParent = battleSlotTo.transform.position;
        Vector3 positionToInBS = BattleController.getPositionForUnitAndSlot(battleSlotTo, battleSlotTo.Slot);

        // Final placement comes from BattleController.getPositionForUnitAndSlot for each slot's
        // new Slot, so it does not depend on where the object sat before the swap.
        battleSlotFrom.transform.position = positionFromInBS;
        battleSlotTo.transform.position = positionToInBS;
    }

    /// <summary>
    /// Runs once, at the first state change for the allies after enabling, because it unsubscribes
    /// itself first. It then picks the scripted battle whose quest id matches the current
    /// SubQuestId and whose step range contains the manager's current step.
    /// </summary>
    void OnSetModeCalled(Relation relation)
    {
        if (relation == Relation.Allies)
        {
            BattlePanel.OnStateChangedEvent -= OnSetModeCalled;

            // isTutRange is half-open, so the first tutorial is set up only while CurrentStep is
            // at least State_First and still before State_03_001.
            if (BattleController.Instance.battle.SubQuestId == tutorial1QuestId && isTutRange(TutorialStep.State_First, TutorialStep.State_03_001))
            {
                BattleController.Instance.battlePanel._overrideCanChangeUI = true;

                // Puts characterSquireId, characterArcherId, characterPriestId and characterImpId
                // into Center, TopLeft, TopRight and BottomLeft.
                ensureFriendlyUnitSlots(characterSquireId, characterArcherId, characterPriestId, characterImpId);

                // Each enemy cooldown is written both through the ActualCooldown property and
                // through setActualCooldown, with the same value in both.
                slotEnemyFront.ActualCooldown = 2;
                slotEnemyFront.setActualCooldown(2);
                slotEnemyFrontRight.ActualCooldown = 2;
                slotEnemyFrontRight.setActualCooldown(2);
                slotEnemyBackLeft.ActualCooldown = 1;
                slotEnemyBackLeft.setActualCooldown(1);


                // Moves the manager to this tutorial's first step, then lets
                // showDelayedTutorialStep present it after the usual 0.5-second delay.
                TutorialManager.Instance.SkipToStep(TutorialStep.State_01_001);

                showDelayedTutorialStep();
            }
            else if (BattleController.Instance.battle.SubQuestId == tutorial2QuestId && isTutRange(TutorialStep.State_04_001, TutorialStep.State_05_001))
            {
                BattleController.Instance.battlePanel._overrideCanChangeUI = true;
                // Compared with the first tutorial, the last two positions are exchanged:
                // characterImpId goes to TopRight and characterPriestId to BottomLeft.
                ensureFriendlyUnitSlots(characterSquireId, characterArcherId, characterImpId, characterPriestId);

                slotEnemyFront.ActualCooldown = 2;
                slotEnemyFront.setActualCooldown(2);
                slotEnemyFrontLeft.ActualCooldown = 2;
                slotEnemyFrontLeft.setActualCooldown(2);
                slotEnemyFrontRight.ActualCooldown = 2;
                slotEnemyFrontRight.setActualCooldown(2);
                slotEnemyBackRight.ActualCooldown = 3;
                slotEnemyBackRight.setActualCooldown(3);

                TutorialManager.Instance.SkipToStep(TutorialStep.State_04_001);

                showDelayedTutorialStep();
            }
            else if (BattleController.Instance.battle.SubQuestId == tutorial3QuestId && isTutRange(TutorialStep.State_06_003, TutorialStep.State_07_001))
            {
                BattleController.Instance.battlePanel._overrideCanChangeUI = true;
                // Order for the third tutorial: characterSquireId, characterImpId,
                // characterArcherId, characterPriestId.
                ensureFriendlyUnitSlots(characterSquireId, characterImpId, characterArcherId, characterPriestId);

                slotEnemyFront.ActualCooldown = 1;
                slotEnemyFront.setActualCooldown(1);
                slotEnemyFrontLeft.ActualCooldown = 1;
                slotEnemyFrontLeft.setActualCooldown(1);
                slotEnemyFrontRight.ActualCooldown = 1;
                slotEnemyFrontRight.setActualCooldown(1);
                slotEnemyBackRight.ActualCooldown = 1;
                slotEnemyBackRight.setActualCooldown(1);
                // The back-left enemy starts at cooldown 5, while the other four start at 1.
                slotEnemyBackLeft.ActualCooldown = 5;
                slotEnemyBackLeft.setActualCooldown(5);
                
                // ensure player has res on hand
                if (BattleController.Instance.battle.PlayerItems.Find(x => x.itemID == itemResurectId) == null)
                {
                    // Reached when no battle item has itemResurectId. Every item parsed from
                    // temp-rewards.json is appended to PlayerItems, not only the missing one. A
                    // null or empty read result leaves the list unchanged.
                    GameConsole.LogError("Player doesn't have a POTION OF LIFE! Fixing...");

                    string tutItemsData = UnityFile.ReadFile("temp-rewards.json", false);
                    if (!string.IsNullOrEmpty(tutItemsData))
                    {
                        InventoryItemInfoList items = new InventoryItemInfoList();
                        items.Parse(tutItemsData);
                        foreach (var item in items)
                        {
                            BattleController.Instance.battle.PlayerItems.Add(item);
                            GameConsole.LogErrorFormat("Player now HAS a {0}!", LocalLang.findTextWithStringId(item.name));
                        }
                    }
                }

                TutorialManager.Instance.SkipToStep(TutorialStep.State_06_003);

                showDelayedTutorialStep();
            }
            else
            {
                // With no matching quest or step range, the component switches itself off, which
                // also runs OnDisable.
                GameConsole.LogWarning("Deactivating scripted battle...");
                if (this != null)
                {
                    this.enabled = false;
                }
            }
            // Only a still-enabled component tells the BattleTutorial on the same object about the
            // player's turn; after the else branch above this call is skipped.
            if (enabled) GetComponent<BattleTutorial>().setValue("tutorial_player_turn");
        }
    }

    /// <summary>
    /// Half-open test on the enum order of TutorialStep: true when a &lt;= CurrentStep &lt; b.
    /// Example: at State_04_001, isTutRange(State_04_001, State_05_001) is true; at State_05_001 it
    /// is false.
    /// </summary>
    bool isTutRange(TutorialStep a, TutorialStep b)
    {
        return TutorialManager.Instance.CurrentStep >= a && TutorialManager.Instance.CurrentStep < b;
    }

    /// <summary>
    /// Applies a TutorialUIItem mask as the complete input state: every control whose bit is set
    /// becomes interactive and every other control is turned off. Example: UnitFront | EnemyFront
    /// (0x2 | 0x20 = 0x22) leaves only the allied center and the enemy center clickable, with all
    /// buttons and the background disabled.
    /// </summary>
    public void setUIState(TutorialUIItem item)
    {
        buttonMenu.interactable = (item & TutorialUIItem.ButtonMenu) == TutorialUIItem.ButtonMenu;
        buttonInventory.interactable = (item & TutorialUIItem.ButtonInventory) == TutorialUIItem.ButtonInventory;
        buttonSkip.interactable = (item & TutorialUIItem.ButtonSkip) == TutorialUIItem.ButtonSkip;
        buttonAutofight.interactable = (item & TutorialUIItem.ButtonAutoFight) == TutorialUIItem.ButtonAutoFight;
        buttonInfo.interactable = (item & TutorialUIItem.ButtonInfo) == TutorialUIItem.ButtonInfo;

        slotUnitFront.setInput((item & TutorialUIItem.UnitFront) == TutorialUIItem.UnitFront);
        slotUnitFrontLeft.setInput((item & TutorialUIItem.UnitFrontLeft) == TutorialUIItem.UnitFrontLeft);
        slotUnitFrontRight.setInput((item & TutorialUIItem.UnitFrontRight) == TutorialUIItem.UnitFrontRight);
        slotUnitBack.setInput((item & TutorialUIItem.UnitBack) == TutorialUIItem.UnitBack);

        // Enemy slots are tested before use because a position can be empty in a given battle.
        if (slotEnemyFront)
        {
            slotEnemyFront.setInput((item & TutorialUIItem.EnemyFront) == TutorialUIItem.EnemyFront);
        }
        if (slotEnemyFrontLeft)
        {
            slotEnemyFrontLeft.setInput((item & TutorialUIItem.EnemyFrontLeft) == TutorialUIItem.EnemyFrontLeft);
        }
        if (slotEnemyFrontRight)
        {
            slotEnemyFrontRight.setInput((item & TutorialUIItem.EnemyFrontRight) == TutorialUIItem.EnemyFrontRight);
        }
        if (slotEnemyBackLeft)
        {
            slotEnemyBackLeft.setInput((item & TutorialUIItem.EnemyBackLeft) == TutorialUIItem.EnemyBackLeft);
        }
        if (slotEnemyBackRight)
        {
            slotEnemyBackRight.setInput((item & TutorialUIItem.EnemyBackRight) == TutorialUIItem.EnemyBackRight);
        }

        // The Background bit enables or disables the background touch component.
        background.enabled = (item & TutorialUIItem.Background) == TutorialUIItem.Background;
    }

    /// <summary>
    /// Rebuilds the mask from the live controls, the inverse of setUIState. It starts from
    /// TutorialUIItem.None, whose value is 1 rather than 0, so the saved mask also carries that
    /// bit. setUIState never tests that bit, so restoring is unaffected.
    /// </summary>
    public void saveUIState()
    {
        savedItem = TutorialUIItem.None;

        if (buttonMenu.interactable) { savedItem |= TutorialUIItem.ButtonMenu; }
        if (buttonInventory.interactable) { savedItem |= TutorialUIItem.ButtonInventory; }
        if (buttonSkip.interactable) { savedItem |= TutorialUIItem.ButtonSkip; }
        if (buttonAutofight.interactable) { savedItem |= TutorialUIItem.ButtonAutoFight; }
        if (buttonInfo.interactable) { savedItem |= TutorialUIItem.ButtonInfo; }

        if (slotUnitFront.getInput()) { savedItem |= TutorialUIItem.UnitFront; }
        if (slotUnitFrontLeft.getInput()) { savedItem |= TutorialUIItem.UnitFrontLeft; }
        if (slotUnitFrontRight.getInput()) { savedItem |= TutorialUIItem.UnitFrontRight; }
        if (slotUnitBack.getInput()) { savedItem |= TutorialUIItem.UnitBack; }
        if (slotEnemyFront.getInput()) { savedItem |= TutorialUIItem.EnemyFront; }
        if (slotEnemyFrontLeft.getInput()) { savedItem |= TutorialUIItem.EnemyFrontLeft; }
        if (slotEnemyFrontRight.getInput()) { savedItem |= TutorialUIItem.EnemyFrontRight; }
        if (slotEnemyBackLeft.getInput()) { savedItem |= TutorialUIItem.EnemyBackLeft; }
        if (slotEnemyBackRight.getInput()) { savedItem |= TutorialUIItem.EnemyBackRight; }
        if (background.enabled) { savedItem |= TutorialUIItem.Background; }
    }

    public void restoreSaveUIState()
    {
        GameConsole.Log("RESTORING SAVED STATE " + savedItem.ToString());

        setUIState(savedItem);
    }

    /// <summary>
    /// Has to run before the step narrows input with setUIState, since the snapshot taken here is
    /// what OnTutorialStepDone restores.
    /// </summary>
    public void startTutorialStep(TutorialStep tutorialId)
    {
        saveUIState();

        ActiveTutorialId = tutorialId;
        GameConsole.LogFormat("Started Tutorial Step : {0}", tutorialId);
    }

    /// <summary>
    /// Blocks all input at once and arms the 0.5-second unscaled timer. The step to show is not
    /// captured here; it is read from TutorialManager when the timer fires, so a step change in
    /// between is honoured. Calling this again while armed restarts the countdown.
    /// </summary>
    public void showDelayedTutorialStep()
    {

        GameConsole.LogFormat("Will Invoke Tutorial Step : {0}", TutorialManager.Instance.CurrentStep);

        setUIState(TutorialUIItem.None);

        isDelayedTutorialStep = true;
        timeDelayedTutorialStepLeft = 0.5f;
    }

    /// <summary>
    /// Timer callback from Update. It clears the flag before showing the step, so a
    /// showDelayedTutorialStep call made while handling the step re-arms the timer instead of being
    /// cancelled.
    /// </summary>
    public void _showDelayedTutorialStep()
    {
        isDelayedTutorialStep = false;
        showTutorialStep(TutorialManager.Instance.CurrentStep);
    }

    /// <summary>
    /// Maps a relation and position to the bit that setUIState uses for that slot. Allies have no
    /// BottomRight, so that case and any unlisted combination yield None.
    /// </summary>
    TutorialUIItem getTutorialUIItemFromSlot(Relation relation, Slots slot)
    {
        if (relation == Relation.Allies)
        {
            switch (slot)
            {
                case Slots.Center: return TutorialUIItem.UnitFront;
                case Slots.TopLeft: return TutorialUIItem.UnitFrontLeft;
                case Slots.TopRight: return TutorialUIItem.UnitFrontRight;
                case Slots.BottomLeft: return TutorialUIItem.UnitBack;
            }
        }
        else if (relation == Relation.Foes)
        {
            switch (slot)
            {
                case Slots.Center: return TutorialUIItem.EnemyFront;
                case Slots.TopLeft: return TutorialUIItem.EnemyFrontLeft;
                case Slots.TopRight: return TutorialUIItem.EnemyFrontRight;
                case Slots.BottomLeft: return TutorialUIItem.EnemyBackLeft;
                case Slots.BottomRight: return TutorialUIItem.EnemyBackRight;
            }
        }

        return TutorialUIItem.None;
    }

    /// <summary>
    /// Same mapping, but returns the slot property itself. Any unlisted combination, including
    /// Slots.None, yields null.
    /// </summary>
    BattleSlotBase getBattleSlotBySlot(Relation relation, Slots slot)
    {
        if (relation == Relation.Allies)
        {
            switch (slot)
            {
                case Slots.Center: return slotUnitFront;
                case Slots.TopLeft: return slotUnitFrontLeft;
                case Slots.TopRight: return slotUnitFrontRight;
                case Slots.BottomLeft: return slotUnitBack;
            }
        }
        else if (relation == Relation.Foes)
        {
            switch (slot)
            {
                case Slots.Center: return slotEnemyFront;
                case Slots.TopLeft: return slotEnemyFrontLeft;
                case Slots.TopRight: return slotEnemyFrontRight;
                case Slots.BottomLeft: return slotEnemyBackLeft;
                case Slots.BottomRight: return slotEnemyBackRight;
            }
        }

        return null;
    }

    /// <summary>
    /// Next stage of State_02_001, armed in OnProceedTutorialStep. Once the highlighted unit is
    /// chosen, the handler removes itself and moves the highlight and input to the enemy in the
    /// center.
    /// </summary>
    void OnUnitSelected_01_003_1(BattleSlotBase unit)
    {
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_01_003_1;

        deselectUnit();
        setUIState(TutorialUIItem.EnemyFront);

        selectEnemy(Slots.Center);

        // Removing before adding guards against a second subscription if this chain is entered
        // again.
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_01_003_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_01_003_2;
    }

    /// <summary>
    /// After a target is chosen, all input is blocked and
    /// BattleSlots.FindSelectedTargetWillSelectSpecificSlot is set to Center until the turn comes
    /// back.
    /// </summary>
    void OnTargetSelected_01_003_2(BattleSlotBase caster, BattleSlotBase target)
    {
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_01_003_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_01_003_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_01_003_3;
    }
    /// <summary>
    /// Turn changes to the foes are ignored; only the return to the allies resets the pinned slot,
    /// unsubscribes and finishes the step.
    /// </summary>
    void OnTurnChanged_01_003_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_01_003_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Drag stage of State_02_004. The step completes only when the dragged unit ends at
    /// BottomLeft, the slot that enableSlotMovement allowed when the step started. Any other drop
    /// keeps the handler subscribed and moves the highlight and arrow prefab 1 to the unit's new
    /// position, limiting input to that slot.
    /// </summary>
    void OnUnitDraggingEnded_02_004_1(BattleSlotBase unit)
    {
        GameConsole.LogErrorFormat("OnUnitDraggingEnded_02_004_1 -> {0}", unit.Slot);
        if (unit.Slot == Slots.BottomLeft)
        {
            slotUnitFrontRight.AsUnit.resetSlotMovement();
            BattleHandler.Instance.OnUnitDraggingEnded -= OnUnitDraggingEnded_02_004_1;
            deselectUnit();
            hideArrow();
            BattleController.Instance.DeselectCaster();
            OnTutorialStepDone();
        }
        else
        {
            deselectUnit();
            hideArrow();
            setUIState(getTutorialUIItemFromSlot(Relation.Allies, unit.Slot));
            selectUnit(unit.Slot);
            showArrow(1, getBattleSlotBySlot(Relation.Allies, unit.Slot).center.position);
        }
    }

    /// <summary>
    /// State_02_005 opens with an overlay balloon on the back unit's skill helper. Selecting the
    /// unit closes the balloon, limits input to the allied center and puts the target marker on it.
    /// </summary>
    void OnUnitSelected_02_005_1(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_02_005_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_02_005_1;

        setUIState(TutorialUIItem.UnitFront);

        deselectUnit();
        hideBaloonInfo();

        selectTargetUnit(Slots.Center);

        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_02_005_2;
    }

    /// <summary>
    /// Removes the target marker and pins Center for the rest of the turn; OnTurnChanged_02_005_3
    /// clears it again.
    /// </summary>
    void OnTargetSelected_02_005_2(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_02_005_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_02_005_2;

        deselectTargetUnit();
        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_02_005_3;

    }

    void OnTurnChanged_02_005_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            GameConsole.Log("OnTurnChanged_02_005_3");
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_02_005_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Stage of State_02_008: after the TopLeft unit is picked, only the enemy at BottomLeft is
    /// offered as a target.
    /// </summary>
    void OnUnitSelected_02_008_1(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_02_008_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_02_008_1;

        deselectUnit();
        setUIState(TutorialUIItem.EnemyBackLeft);

        selectEnemy(Slots.BottomLeft);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_02_008_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_02_008_2;
    }

    void OnTargetSelected_02_008_2(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_02_008_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_02_008_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_02_008_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_02_008_3;
    }

    /// <summary>
    /// Logs every turn change, but only the return to the allies finishes State_02_008. This chain
    /// never pins a target slot.
    /// </summary>
    void OnTurnChanged_02_008_3(Relation turn)
    {
        GameConsole.Log("OnTurnChanged_02_008_3");
        if (turn == Relation.Allies)
        {
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_02_008_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Whichever highlighted unit is picked, the only target offered is the enemy at TopRight.
    /// </summary>
    void OnUnitSelected_02_010_1(BattleSlotBase unit)
    {
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_02_010_1;

        deselectUnit();
        setUIState(TutorialUIItem.EnemyFrontRight);

        selectEnemy(Slots.TopRight);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_02_010_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_02_010_2;
    }

    void OnTargetSelected_02_010_2(BattleSlotBase caster, BattleSlotBase target)
    {
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_02_010_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        // This chain waits for OnTurnEnded of the allies rather than for the turn to come back, so
        // the step ends as soon as the allied turn is over.
        BattleHandler.Instance.OnTurnEnded -= OnTurnEnded_02_010_3;
        BattleHandler.Instance.OnTurnEnded += OnTurnEnded_02_010_3;
    }

    void OnTurnEnded_02_010_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            BattleHandler.Instance.OnTurnEnded -= OnTurnEnded_02_010_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// All three front enemies are highlighted and clickable, so any of them is accepted as the
    /// target.
    /// </summary>
    void OnUnitSelected_04_002_1(BattleSlotBase unit)
    {
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_04_002_1;

        deselectUnit();
        setUIState(TutorialUIItem.EnemyFront | TutorialUIItem.EnemyFrontLeft | TutorialUIItem.EnemyFrontRight);

        selectEnemy(Slots.Center);
        selectEnemy(Slots.TopLeft);
        selectEnemy(Slots.TopRight);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_002_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_04_002_2;
    }

    void OnTargetSelected_04_002_2(BattleSlotBase caster, BattleSlotBase target)
    {
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_002_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_002_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_04_002_3;
    }

    void OnTurnChanged_04_002_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_002_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Succeeds only when the dragged unit ends at TopRight, as enableSlotMovement allowed in
    /// State_04_005; other drops are ignored and the handler stays subscribed. On success it does
    /// not call OnTutorialStepDone. Instead it goes straight on by highlighting the unit now at
    /// TopRight and waiting for its selection in OnUnitSelected_04_006_1.
    /// </summary>
    void OnUnitDraggingEnded_04_005_1(BattleSlotBase unit)
    {
        GameConsole.LogErrorFormat("OnUnitDraggingEnded_04_005_1 -> {0}", unit.Slot);
        if (unit.Slot == Slots.TopRight)
        {
            slotUnitFrontRight.AsUnit.resetSlotMovement();
            BattleHandler.Instance.OnUnitDraggingEnded -= OnUnitDraggingEnded_04_005_1;
            deselectUnit();
            hideArrow();
            BattleController.Instance.DeselectCaster();

            setUIState(TutorialUIItem.UnitFrontRight);
            selectUnit(Slots.TopRight);
            BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_04_006_1;
            BattleHandler.Instance.OnUnitSelected += OnUnitSelected_04_006_1;
        }
    }

    /// <summary>
    /// Offers only the enemy at BottomRight as the target.
    /// </summary>
    void OnUnitSelected_04_006_1(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_04_006_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_04_006_1;


        setUIState(TutorialUIItem.EnemyBackRight);


        selectEnemy(Slots.BottomRight);
        deselectUnit();
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_04_006_2;
    }

    /// <summary>
    /// After the target is chosen, two handlers stay active until the allies' turn returns.
    /// OnTurnChanged_04_006_3 finishes the step, and OnCasterSelected_04_006_4 adjusts the pinned
    /// slot for each caster chosen in between.
    /// </summary>
    void OnTargetSelected_04_006_2(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_04_006_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_006_2;

        deselectUnit();
        deselectEnemy();

        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_006_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_04_006_3;

        BattleHandler.Instance.OnCasterSelected -= OnCasterSelected_04_006_4;
        BattleHandler.Instance.OnCasterSelected += OnCasterSelected_04_006_4;
    }

    /// <summary>
    /// Chooses the pinned slot from the caster's position. A Center caster gets Center while the
    /// front-left enemy lives, otherwise TopLeft while the front-right enemy lives, and keeps the
    /// previous value when both are dead. TopRight casters get Center and TopLeft casters get
    /// TopLeft. Example: caster at Center, front-left enemy dead, front-right alive, so the pinned
    /// slot becomes TopLeft.
    /// </summary>
    void OnCasterSelected_04_006_4(BattleSlotBase caster)
    {
        GameConsole.LogError("Caster slot : " +caster.Slot);

        if (caster.Slot == Slots.Center)
        {
            if (slotEnemyFrontLeft.Alive)
            {
                BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
            }
            else if (slotEnemyFrontRight.Alive)
            {
                BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.TopLeft;
            }
        }
        else if (caster.Slot == Slots.TopRight)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        }
        else if (caster.Slot == Slots.TopLeft)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.TopLeft;
        }
    }

    /// <summary>
    /// Unsubscribes both the turn handler and the caster handler, so later caster selections no
    /// longer change the pinned slot.
    /// </summary>
    void OnTurnChanged_04_006_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            GameConsole.Log("OnTurnChanged_04_006_3");
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_006_3;
            BattleHandler.Instance.OnCasterSelected -= OnCasterSelected_04_006_4;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Once the back unit is selected, the allied center becomes the marked target.
    /// </summary>
    void OnUnitSelected_04_009_1(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_04_009_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_04_009_1;

        deselectUnit();
        setUIState(TutorialUIItem.UnitFront);

        selectTargetUnit(Slots.Center);

        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_04_009_2;
    }

    void OnTargetSelected_04_009_2(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_04_009_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_009_2;

        deselectTargetUnit();

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_04_009_3;
    }

    void OnTurnChanged_04_009_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            GameConsole.Log("OnTurnChanged_04_009_3");
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_009_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Offers only the front enemies that are still alive, building the input mask from the same
    /// checks. Example: center enemy dead and both front sides alive gives EnemyFrontLeft |
    /// EnemyFrontRight, 0x40 | 0x80 = 0xC0.
    /// </summary>
    void OnUnitSelected_04_010_1(BattleSlotBase unit)
    {
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_04_010_1;

        deselectUnit();
        TutorialUIItem item = TutorialUIItem.None;


        if (slotEnemyFront.Alive)
        {
            selectEnemy(Slots.Center);
            item |= TutorialUIItem.EnemyFront;
        }
        if (slotEnemyFrontLeft.Alive)
        {
            selectEnemy(Slots.TopLeft);
            item |= TutorialUIItem.EnemyFrontLeft;
        }
        if (slotEnemyFrontRight.Alive)
        {
            selectEnemy(Slots.TopRight);
            item |= TutorialUIItem.EnemyFrontRight;
        }

        setUIState(item);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_010_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_04_010_2;
    }

    void OnTargetSelected_04_010_2(BattleSlotBase caster, BattleSlotBase target)
    {
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_010_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_010_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_04_010_3;
    }

    void OnTurnChanged_04_010_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_04_010_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Same living-front-enemy filter as State_04_010, after closing the skill balloon shown when
    /// the step began.
    /// </summary>
    void OnUnitSelected_04_012_1(BattleSlotBase unit)
    {
        hideBaloonInfo();

        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_04_012_1;

        deselectUnit();
        
        TutorialUIItem item = TutorialUIItem.None;
        if (slotEnemyFront.Alive)
        {
            selectEnemy(Slots.Center);
            item |= TutorialUIItem.EnemyFront;
        }
        if (slotEnemyFrontLeft.Alive)
        {
            selectEnemy(Slots.TopLeft);
            item |= TutorialUIItem.EnemyFrontLeft;
        }
        if (slotEnemyFrontRight.Alive)
        {
            selectEnemy(Slots.TopRight);
            item |= TutorialUIItem.EnemyFrontRight;
        }

        setUIState(item);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_012_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_04_012_2;
    }

    /// <summary>
    /// Finishes the step at target selection, without waiting for a turn change.
    /// </summary>
    void OnTargetSelected_04_012_2(BattleSlotBase caster, BattleSlotBase target)
    {
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_04_012_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        OnTutorialStepDone();
    }

    void OnTurnChanged_04_012_3(Relation turn)
    {
    }

    /// <summary>
    /// First interactive stage of the third tutorial: after the center unit is chosen, the front
    /// enemies become the offered targets.
    /// </summary>
    void OnUnitSelected_06_003_1(BattleSlotBase unit)
    {
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_06_003_1;

        deselectUnit();
        setUIState(TutorialUIItem.EnemyFront | TutorialUIItem.EnemyFrontLeft | TutorialUIItem.EnemyFrontRight);

        selectEnemy(Slots.Center);
        selectEnemy(Slots.TopLeft);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_003_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_06_003_2;
    }

    /// <summary>
    /// Besides pinning Center for the turn, it starts listening for skill charge decreases to
    /// explain the charge bar.
    /// </summary>
    void OnTargetSelected_06_003_2(BattleSlotBase caster, BattleSlotBase target)
    {
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_003_2;

        deselectEnemy();

        hideBaloonInfo();
        setUIState(TutorialUIItem.None);

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_003_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_06_003_3;



        BattleHandler.Instance.OnSkillChargeDecreased -= Instance_OnSkillCharged_06_003_2_1;
        BattleHandler.Instance.OnSkillChargeDecreased += Instance_OnSkillCharged_06_003_2_1;
    }

    /// <summary>
    /// Acts only on a notification whose unit is null; others are ignored and the subscription
    /// stays. On that notification it shows the first of two overlay balloons on TempChargeBar,
    /// with an overlay-click handler that leads to the second.
    /// </summary>
    void Instance_OnSkillCharged_06_003_2_1(BattleSlotBase unit)
    {
        if (unit == null)
        {
            BattleHandler.Instance.OnSkillChargeDecreased -= Instance_OnSkillCharged_06_003_2_1;

            OnOverlayClickedHandler -= ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_2;
            OnOverlayClickedHandler += ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_2;

            showBaloonInfo(
                TempChargeBar.instance.transform as RectTransform,
                LocalLang.findTextWithStringId("txt_tut_state_06_003"),
                BaloonDirection.BALOON_DIR_RIGHT,
                BaloonOverlay.BALOON_OVERLAY_SHOW,
                BaloonIcon.BALOON_DIR_INFO,
                BaloonTargetCorner.BALOON_DIR_LEFT
                );
        }
    }

    /// <summary>
    /// Second page of the charge-bar explanation: the same TempChargeBar target and layout, with a
    /// different text key.
    /// </summary>
    void ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_2()
    {
        OnOverlayClickedHandler -= ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_2;
        OnOverlayClickedHandler -= ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_3;
        OnOverlayClickedHandler += ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_3;

        hideBaloonInfo();

        showBaloonInfo(
            TempChargeBar.instance.transform as RectTransform,
            LocalLang.findTextWithStringId("txt_tut_state_06_005"),
            BaloonDirection.BALOON_DIR_RIGHT,
            BaloonOverlay.BALOON_OVERLAY_SHOW,
            BaloonIcon.BALOON_DIR_INFO,
            BaloonTargetCorner.BALOON_DIR_LEFT
            );
    }

    void ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_3()
    {
        OnOverlayClickedHandler -= ScriptedBattleTutorial_OnOverlayClickedHandler_06_003_2_3;
        hideBaloonInfo();
    }

    void OnTurnChanged_06_003_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_003_3;
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Runs when the inventory popup opens during State_06_005. It drops the hand balloon and the
    /// button glow, unsubscribes itself, locks every item panel and the close button, and listens
    /// for an item choice. The unlock of the allowed item is delayed 0.5 seconds through
    /// InvokeDelayed, which names the method as a string; renaming OnPanelShown_06_005_1_1 requires
    /// changing that string too.
    /// </summary>
    void OnPanelShown_06_005_1()
    {
        GameConsole.Log("OnPanelShown_06_005_1");
        hideBaloonInfo();
        buttonInventoryGlow.SetActive(false);

        var popUpPanelInventory = PanelManager.main.findPopUp("popUpInventory") as UIPanelInventory;

        popUpPanelInventory.OnPanelShown -= OnPanelShown_06_005_1;

        List<UIPanelInventoryItem> items = popUpPanelInventory.spawnerPanelsItems.createList<UIPanelInventoryItem>();

        foreach (var itemPanel in items)
        {
            itemPanel.GetComponent<Selectable>().interactable = false;
        }
        popUpPanelInventory.buttonClose.interactable = false;

        BattleHandler.Instance.OnItemSelected += OnItemSelected_06_005_2;

        InvokeDelayed.New(this.gameObject, "OnPanelShown_06_005_1_1", null, 0.5f);
    }

    /// <summary>
    /// Re-reads the popup's item list and makes only the panel whose item id equals itemResurectId
    /// interactive. A hand balloon without overlay points at that panel, placed on the PanelManager
    /// canvas rather than the battle canvas.
    /// </summary>
    void OnPanelShown_06_005_1_1()
    {
        GameConsole.Log("OnPanelShown_06_005_1_1");
        var popUpPanelInventory = PanelManager.main.findPopUp("popUpInventory") as UIPanelInventory;

        //disable everything. . except
        List<UIPanelInventoryItem> items = popUpPanelInventory.spawnerPanelsItems.createList<UIPanelInventoryItem>();

        foreach (var itemPanel in items)
        {
            if (itemPanel.item.itemID == itemResurectId)
            {
                itemPanel.GetComponent<Selectable>().interactable = true;
                showBaloonInfo(
                    Vector2.zero,
                    LocalLang.findTextWithStringId("txt_tut_state_06_005_1"),
                    BaloonDirection.BALOON_DIR_UP,
                    BaloonOverlay.BALOON_OVERLAY_HIDE,
                    BaloonIcon.BALOON_DIR_HAND,
                    BaloonTargetCorner.BALOON_DIR_BOTTOM,
                    itemPanel.helperItem.imageWithMask.transform as RectTransform,
                    PanelManager.main.GetComponent<Canvas>()
                    );
            }
            else
            {
                itemPanel.GetComponent<Selectable>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Any item choice completes the step; the close button is unlocked again so the popup can be
    /// left.
    /// </summary>
    void OnItemSelected_06_005_2(InventoryItemInfo item)
    {
        GameConsole.LogFormat("OnItemSelected_06_005_2 {0}", item.itemID);
        BattleHandler.Instance.OnItemSelected -= OnItemSelected_06_005_2;

        var popUpPanelInventory = PanelManager.main.findPopUp("popUpInventory") as UIPanelInventory;
        popUpPanelInventory.buttonClose.interactable = true;


        hideBaloonInfo();

        OnTutorialStepDone();
    }

    /// <summary>
    /// Once the item from State_06_006 has been used, the target marker goes away and the step ends
    /// when the allies' turn comes back.
    /// </summary>
    void OnItemUsed_06_006_1(InventoryItemInfo item, BattleSlotBase target)
    {
        GameConsole.LogFormat("OnItemUsed_06_006_1 {0} on {1}", item.itemID, target.Title);
        BattleHandler.Instance.OnItemUsed -= OnItemUsed_06_006_1;

        deselectTargetUnit();

        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_06_006_2;
    }

    void OnTurnChanged_06_006_2(Relation turn)
    {
        GameConsole.Log("OnTurnChanged_06_006_2");
        if (turn == Relation.Allies)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_006_2;

            hideBaloonInfo();

            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Only the enemy at BottomRight is offered, and TempChargeBar.specificMonsterForCharge is set
    /// to the monster at BottomLeft.
    /// </summary>
    void OnUnitSelected_06_010_1(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_06_010_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_06_010_1;

        deselectUnit();
        setUIState(TutorialUIItem.EnemyBackRight);

        selectEnemy(Slots.BottomRight);

        


        TempChargeBar.specificMonsterForCharge = slotEnemyBackLeft.AsMonster;


        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_010_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_06_010_2;
    }

    void OnTargetSelected_06_010_2(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_06_010_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_010_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;

        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_010_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_06_010_3;
    }

    /// <summary>
    /// Stays subscribed across foe turns: each foe turn pins Center, and the next allied turn
    /// clears it and finishes the step.
    /// </summary>
    void OnTurnChanged_06_010_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            GameConsole.Log("OnTurnChanged_06_010_3");
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_010_3;

            OnTutorialStepDone();
        }
        else if (turn == Relation.Foes)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        }
    }

    /// <summary>
    /// Offers the living enemies among Center and TopLeft, and waits once for any unit's skill to
    /// become charged.
    /// </summary>
    void OnUnitSelected_06_012_1(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_06_012_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_06_012_1;

        deselectUnit();

        TutorialUIItem item = TutorialUIItem.None;
        if (slotEnemyFront.Alive)
        {
            selectEnemy(Slots.Center);
            item |= TutorialUIItem.EnemyFront;
        }
        if (slotEnemyFrontLeft.Alive)
        {
            selectEnemy(Slots.TopLeft);
            item |= TutorialUIItem.EnemyFrontLeft;
        }
        setUIState(item);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_012_2;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_06_012_2;

        BattleHandler.Instance.OnSkillCharged += Instance_OnSkillCharged_06_012_1;
    }

    /// <summary>
    /// Removes itself on the first charge event and points an overlay balloon at that unit's
    /// charged icon. The unit is read through AsMonster, so the charged unit is taken to be a
    /// monster.
    /// </summary>
    void Instance_OnSkillCharged_06_012_1(BattleSlotBase unit, SkillInfo skill)
    {
        BattleHandler.Instance.OnSkillCharged -= Instance_OnSkillCharged_06_012_1;

        OnOverlayClickedHandler -= ScriptedBattleTutorial_OnOverlayClickedHandler_06_012_1;
        OnOverlayClickedHandler += ScriptedBattleTutorial_OnOverlayClickedHandler_06_012_1;

        showBaloonInfo(
            unit.AsMonster.helper.groupIconIsCharged.transform as RectTransform,
            LocalLang.findTextWithStringId("txt_tut_state_06_010"),
            BaloonDirection.BALOON_DIR_UP,
            BaloonOverlay.BALOON_OVERLAY_SHOW,
            BaloonIcon.BALOON_DIR_INFO,
            BaloonTargetCorner.BALOON_DIR_BOTTOM
            );
    }

    void ScriptedBattleTutorial_OnOverlayClickedHandler_06_012_1()
    {
        OnOverlayClickedHandler -= ScriptedBattleTutorial_OnOverlayClickedHandler_06_012_1;

        hideBaloonInfo();
    }

    void OnTargetSelected_06_012_2(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_06_012_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_012_2;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;

        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_012_3;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_06_012_3;
    }

    /// <summary>
    /// Unlike the other turn handlers, this one does not finish the step on the allied turn. It
    /// starts a second round that highlights the allied center and waits for
    /// OnUnitSelected_06_012_4. Foe turns in between pin Center.
    /// </summary>
    void OnTurnChanged_06_012_3(Relation turn)
    {
        if (turn == Relation.Allies)
        {
            GameConsole.Log("OnTurnChanged_06_012_3");
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_012_3;

            hideBaloonInfo();

            setUIState(TutorialUIItem.UnitFront);
            
            selectUnit(Slots.Center);

            BattleHandler.Instance.OnUnitSelected += OnUnitSelected_06_012_4;
        }
        else if (turn == Relation.Foes)
        {
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
        }
    }

    /// <summary>
    /// The second round offers the living enemies among Center and TopRight.
    /// </summary>
    void OnUnitSelected_06_012_4(BattleSlotBase unit)
    {
        GameConsole.Log("OnUnitSelected_06_012_1");
        BattleHandler.Instance.OnUnitSelected -= OnUnitSelected_06_012_4;

        deselectUnit();

        TutorialUIItem item = TutorialUIItem.None;

        if (slotEnemyFront.Alive)
        {
            selectEnemy(Slots.Center);
            item |= TutorialUIItem.EnemyFront;
        }
        if (slotEnemyFrontRight.Alive)
        {
            selectEnemy(Slots.TopRight);
            item |= TutorialUIItem.EnemyFrontRight;
        }
        setUIState(item);

        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_012_5;
        BattleHandler.Instance.OnTargetSelected += OnTargetSelected_06_012_5;
    }

    void OnTargetSelected_06_012_5(BattleSlotBase caster, BattleSlotBase target)
    {
        GameConsole.Log("OnTargetSelected_06_012_2");
        BattleHandler.Instance.OnTargetSelected -= OnTargetSelected_06_012_5;

        deselectEnemy();
        setUIState(TutorialUIItem.None);

        BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;

        BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_012_6;
        BattleHandler.Instance.OnTurnChanged += OnTurnChanged_06_012_6;
    }

    /// <summary>
    /// Ends the last scripted round when the turn passes to the foes, removing the stored
    /// key_started_quest_id preference before finishing the step.
    /// </summary>
    void OnTurnChanged_06_012_6(Relation turn)
    {
        if (turn == Relation.Foes)
        {
            GameConsole.Log("OnTurnChanged_06_012_3");
            BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.None;
            BattleHandler.Instance.OnTurnChanged -= OnTurnChanged_06_012_6;

            hideBaloonInfo();

            UserPrefs.RemoveKey(UserPrefsKey.key_started_quest_id);
            OnTutorialStepDone();
        }
    }

    /// <summary>
    /// Casts the direction to its enum integer to index baloonPrefabs. BALOON_DIR_NONE is -1, which
    /// is not a valid index, so it cannot be passed here.
    /// </summary>
    public GameObject getBaloonPrefabByDirection(BaloonDirection baloonDirection)
    {
        int idx = (int)baloonDirection;
        return baloonPrefabs[idx];
    }

    /// <summary>
    /// Overload for a balloon at a fixed position with no target or edge anchor, placed on the
    /// canvas that parents the battle panel.
    /// </summary>
    public void showBaloonInfo(Vector2 position, string text, BaloonDirection baloonDirection, BaloonOverlay baloonOverlay, BaloonIcon baloonIcon)
    {
        showBaloonInfo(position, text, baloonDirection, baloonOverlay, baloonIcon, BaloonTargetCorner.BALOON_DIR_NONE, null, BattleController.Instance.battlePanel.transform.parent.GetComponent<Canvas>());
    }

    /// <summary>
    /// Overload that anchors the balloon on a target RectTransform on the same canvas; the zero
    /// position is ignored once a target is given.
    /// </summary>
    public void showBaloonInfo(RectTransform target, string text, BaloonDirection baloonDirection, BaloonOverlay baloonOverlay, BaloonIcon baloonIcon, BaloonTargetCorner baloonCorner)
    {
        showBaloonInfo(Vector3.zero, text, baloonDirection, baloonOverlay, baloonIcon, baloonCorner, target, BattleController.Instance.battlePanel.transform.parent.GetComponent<Canvas>());
    }

    /// <summary>
    /// Main balloon builder. It returns any previously lifted target to its saved parent, creates
    /// the balloon from the prefab for the direction, places it and sets its icon. It then either
    /// freezes the game behind the overlay or resumes it at the player's time scale. Only the
    /// newest balloon is kept in lastBaloon.
    /// </summary>
    public void showBaloonInfo(Vector2 position, string text, BaloonDirection baloonDirection, BaloonOverlay baloonOverlay, BaloonIcon baloonIcon, BaloonTargetCorner baloonCorner, RectTransform target, Canvas canvas)
    {
        if (baloonSavedTarget && baloonSavedParent)
        {
            baloonSavedTarget.SetParent(baloonSavedParent);
            baloonSavedParent = null;
            baloonSavedTarget = null;
        }


        var uiParent = canvas.transform;

        // Create the baloon widget
        lastBaloon = Instantiate(getBaloonPrefabByDirection(baloonDirection));
        lastBaloon.transform.SetParent(uiParent);
        lastBaloon.transform.localScale = Vector3.one;

        
        // The balloon's own Canvas is put on the sorting layer named UI.
        lastBaloon.GetComponent<Canvas>().sortingLayerName = "UI";

        if (target == null)
        {
            // Without a target the position is used as world coordinates, with z set to 0.
            lastBaloon.transform.position = new Vector3(position.x, position.y, 0.0f);
        }
        else
        {
            // With the overlay shown, the target is moved under the overlay image's parent and its
            // old parent is saved, so hideBaloonInfo or the next balloon can put it back.
            if (baloonOverlay == BaloonOverlay.BALOON_OVERLAY_SHOW)
            {
                baloonSavedParent = target.parent;
                baloonSavedTarget = target;
                target.SetParent(overlayImage.transform.parent);
            }

            // RectTransform.GetWorldCorners fills bottom-left, top-left, top-right and
            // bottom-right. The midpoints of adjacent pairs give the middle of each edge, indexed
            // by BaloonTargetCorner (TOP 0, LEFT 1, BOTTOM 2, RIGHT 3). Example: corners (0,0),
            // (0,10), (20,10), (20,0) put TOP at (10,10), LEFT at (0,5), BOTTOM at (10,0) and
            // RIGHT at (20,5).
            if (baloonCorner != BaloonTargetCorner.BALOON_DIR_NONE)
            {
                Vector3[] corners = new Vector3[4];
                Vector3[] targetCorners = new Vector3[4];
                target.GetWorldCorners(corners);
                targetCorners[0] = (corners[1] + corners[2]) / 2.0f;	// Top
                targetCorners[1] = (corners[0] + corners[1]) / 2.0f;	// Left
                targetCorners[2] = (corners[0] + corners[3]) / 2.0f;	// Bottom
                targetCorners[3] = (corners[2] + corners[3]) / 2.0f;	// Right

                lastBaloon.transform.position = targetCorners[(int)baloonCorner];
            }
            else
            {
                // Without an edge, the balloon sits at the target's pivot position.
                lastBaloon.transform.position = target.position;
            }
        }

        BaloonWidget widget = lastBaloon.GetComponent<BaloonWidget>();
        widget.textContent.text = text;

        // The hand and info icons are exclusive; NONE hides both.
        switch (baloonIcon)
        {
            case BaloonIcon.BALOON_DIR_NONE:
                {
                    widget.gameObjectHand.SetActive(false);
                    widget.gameObjectInfo.SetActive(false);
                }
                break;

            case BaloonIcon.BALOON_DIR_HAND:
                {
                    widget.gameObjectHand.SetActive(true);
                    widget.gameObjectInfo.SetActive(false);
                }
                break;

            case BaloonIcon.BALOON_DIR_INFO:
                {
                    widget.gameObjectHand.SetActive(false);
                    widget.gameObjectInfo.SetActive(true);
                }
                break;
        }
        

        // The overlay form freezes gameplay with Time.timeScale 0 and records whether the hand
        // icon is up. The other form hides the overlay and sets the time scale back from
        // PlayerInfo.
        if (baloonOverlay == BaloonOverlay.BALOON_OVERLAY_SHOW)
        {
            overlayImage.gameObject.SetActive(true);
            isGamePaused = true;
            Time.timeScale = 0f;

            isHand = baloonIcon == BaloonIcon.BALOON_DIR_HAND;
        }
        else
        {
            overlayImage.gameObject.SetActive(false);
            isGamePaused = false;
            Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();
        }
    }

    /// <summary>
    /// Subscribers get the next click on the overlay through OnOverlayClicked; hideBaloonInfo sets
    /// the event to null, removing every subscriber.
    /// </summary>
    public delegate void OverlayClickCallback();
    public event OverlayClickCallback OnOverlayClickedHandler;

    /// <summary>
    /// Hand balloons ignore overlay clicks. Otherwise subscribers handle the click, and with none
    /// subscribed the balloon is simply closed.
    /// </summary>
    public void OnOverlayClicked()
    {
        if (isHand)
        {
            return;
        }
        if (OnOverlayClickedHandler != null)
        {
            OnOverlayClickedHandler();
        }
        else
        {
            hideBaloonInfo();
        }
    }

    /// <summary>
    /// Undoes what showBaloonInfo set up: restores a lifted target, drops all overlay-click
    /// subscribers, resets the time scale from PlayerInfo, hides the overlay, destroys the balloon
    /// and clears the pause flag. With no balloon showing it only resets state, since lastBaloon
    /// and the saved target are checked first.
    /// </summary>
    public void hideBaloonInfo()
    {
        isHand = false;

        if (baloonSavedTarget && baloonSavedParent)
        {
            baloonSavedTarget.SetParent(baloonSavedParent);
            baloonSavedParent = null;
            baloonSavedTarget = null;
        }

        OnOverlayClickedHandler = null;

        Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();

        overlayImage.gameObject.SetActive(false);

        if (lastBaloon)
        {
            Destroy(lastBaloon);
            lastBaloon = null;
        }

        isGamePaused = false;
    }

    /// <summary>
    /// Values 0 to 4 index baloonPrefabs; NONE is -1.
    /// </summary>
    public enum BaloonDirection
    {
        BALOON_DIR_NONE = -1,
        BALOON_DIR_DOWN,
        BALOON_DIR_RIGHT,
        BALOON_DIR_LEFT,
        BALOON_DIR_UP,
        BALOON_DIR_DOWN_RIGHT
    }

    public enum BaloonOverlay
    {
        BALOON_OVERLAY_HIDE,
        BALOON_OVERLAY_SHOW
    }

    public enum BaloonIcon
    {
        BALOON_DIR_NONE,
        BALOON_DIR_HAND,
        BALOON_DIR_INFO
    }

    /// <summary>
    /// Values 0 to 3 index the edge midpoints in showBaloonInfo. NONE (-1) places the balloon at
    /// the target's position instead.
    /// </summary>
    public enum BaloonTargetCorner
    {
        BALOON_DIR_NONE = -1,
        BALOON_DIR_TOP,
        BALOON_DIR_LEFT,
        BALOON_DIR_BOTTOM,
        BALOON_DIR_RIGHT
    }

    /// <summary>
    /// Adds a selector marker over the allied unit's thumbnail image; zero offsetMin and offsetMax
    /// make its edges coincide with its anchors. Each call adds another marker, so marking a slot
    /// twice leaves two markers for deselectUnit to remove.
    /// </summary>
    public void selectUnit(Slots slot)
    {
        GameConsole.LogFormat("Selecting Unit {0}", slot);
        var unit = BattleController.Instance.AllSlots.WithRelation(Relation.Allies).AtSlot(slot).AsUnit;

        GameObject overlay = Instantiate(unitSelectorPrefab);
        overlay.transform.SetParent(unit.helper.imageThumbnail.transform);
        overlay.transform.localPosition = Vector3.zero;
        overlay.transform.localScale = Vector3.one;
        var ovRt = overlay.GetComponent<RectTransform>();
        ovRt.offsetMin = Vector2.zero;
        ovRt.offsetMax = Vector2.zero;

        lastUnitSelector.Add(overlay);
    }

    /// <summary>
    /// With the default -1, every marker is destroyed and the list emptied. Otherwise only the
    /// marker at that list index is removed, and the index has to exist.
    /// </summary>
    public void deselectUnit(int index = -1)
    {
        if (index == -1)
        {
            foreach (var go in lastUnitSelector)
            {
                Destroy(go);
            }
            lastUnitSelector.Clear();
        }
        else
        {
            var go = lastUnitSelector[index];
            Destroy(go);
            lastUnitSelector.Remove(go);
        }
    }
    
    /// <summary>
    /// Same as selectUnit, but uses unitTargetPrefab and its own list, cleared by
    /// deselectTargetUnit.
    /// </summary>
    public void selectTargetUnit(Slots slot)
    {
        var unit = BattleController.Instance.AllSlots.WithRelation(Relation.Allies).AtSlot(slot).AsUnit;

        GameObject overlay = Instantiate(unitTargetPrefab);
        overlay.transform.SetParent(unit.helper.imageThumbnail.transform);
        overlay.transform.localPosition = Vector3.zero;
        overlay.transform.localScale = Vector3.one;
        var ovRt = overlay.GetComponent<RectTransform>();
        ovRt.offsetMin = Vector2.zero;
        ovRt.offsetMax = Vector2.zero;

        lastUnitTarget.Add(overlay);
    }

    public void deselectTargetUnit(int index = -1)
    {
        if (index == -1)
        {
            foreach (var go in lastUnitTarget)
            {
                Destroy(go);
            }
            lastUnitTarget.Clear();
        }
        else
        {
            var go = lastUnitTarget[index];
            Destroy(go);
            lastUnitTarget.Remove(go);
        }
    }

    /// <summary>
    /// Keeps at most one arrow: the previous one is destroyed before the prefab at idx is
    /// instantiated under the battle panel at the given world position.
    /// </summary>
    public void showArrow(int idx, Vector3 from)
    {   
        hideArrow();

        lastArrow = Instantiate(arrowPrefabs[idx]);
        lastArrow.transform.SetParent(BattleController.Instance.battlePanel.transform);
        lastArrow.transform.localScale = Vector3.one;
        lastArrow.transform.position = from;
    }

    public void hideArrow()
    {
        if (lastArrow)
        {
            Destroy(lastArrow);
            lastArrow = null;
        }
    }

    /// <summary>
    /// Enemy markers hang under the monster's center transform and are scaled to 0.01 in x and y.
    /// Unit markers, by contrast, keep scale 1 under a UI thumbnail.
    /// </summary>
    public void selectEnemy(Slots slot)
    {
        BattleSlotMonster bs = BattleController.Instance.AllSlots.WithRelation(Relation.Foes).AtSlot(slot).AsMonster;

        GameObject overlay = Instantiate(monsterSelectorPrefab);
        overlay.transform.SetParent(bs.center);
        overlay.transform.localPosition = Vector3.zero;
        overlay.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        var ovRt = overlay.GetComponent<RectTransform>();
        ovRt.offsetMin = Vector2.zero;
        ovRt.offsetMax = Vector2.zero;

        lastEnemySelector.Add(overlay);
    }

    public void deselectEnemy(int index = -1)
    {
        if (index == -1)
        {
            foreach (var go in lastEnemySelector)
            {
                Destroy(go);
            }

            lastEnemySelector.Clear();
        }
        else
        {
            var go = lastEnemySelector[index];
            Destroy(go);
            lastEnemySelector.Remove(go);
        }
    }

    /// <summary>
    /// Bit mask read by setUIState and saveUIState. None is 1, not 0, so it is a bit of its own;
    /// passing None to setUIState leaves every tested bit clear and turns all input off. The All
    /// members combine groups, e.g. AllUnits is 0x2 | 0x4 | 0x8 | 0x10 = 0x1E.
    /// </summary>
    [Flags]
    public enum TutorialUIItem
    {
        None = 0x0000000001,
        UnitFront = 0x0000000002,
        UnitFrontLeft = 0x0000000004,
        UnitFrontRight = 0x000000008,
        UnitBack = 0x000000010,

        EnemyFront = 0x00000000020,
        EnemyFrontLeft = 0x00000000040,
        EnemyFrontRight = 0x00000000080,
        EnemyBackLeft = 0x00000000100,
        EnemyBackRight = 0x00000000200,

        ButtonMenu = 0x0000000400,
        ButtonSkip = 0x0000000800,
        ButtonAutoFight = 0x0000001000,
        ButtonInventory = 0x0000002000,
        ButtonInfo = 0x0000004000,

        ActionAttack = 0x000000008000,
        ActionSelect = 0x0000000010000,
        ActionMove = 0x0000000020000,

        Background = 0x00000040000,

        AllUnits = UnitFront | UnitFrontLeft | UnitFrontRight | UnitBack,
        AllEnemies = EnemyFront | EnemyFrontLeft | EnemyFrontRight | EnemyBackLeft | EnemyBackRight,
        AllButtons = ButtonMenu | ButtonSkip | ButtonAutoFight | ButtonInventory | ButtonInfo,
        AllActions = ActionAttack | ActionSelect | ActionMove,
        All = AllUnits | AllEnemies | AllButtons | AllActions | Background,
    }

    /// <summary>
    /// Sends a step down one of three paths. The interactive steps listed first go to
    /// OnProceedTutorialStep. The closing steps advance the manager and set
    /// UIPanelVictory.overrideNextSceneId to Map. Every other step is shown as a text popup.
    /// </summary>
    public void showTutorialStep(TutorialStep tutorialId)
    {
        GameConsole.LogWarningFormat("SHOWING TUTORIAL {0}", tutorialId.ToString());
        switch (tutorialId)
        {
            case TutorialStep.State_06_003:
            case TutorialStep.State_06_005:
            case TutorialStep.State_06_006:
            case TutorialStep.State_06_007:
            case TutorialStep.State_06_010:
            case TutorialStep.State_06_012:
            case TutorialStep.State_06_014:

            case TutorialStep.State_04_002:
            case TutorialStep.State_04_005:
            case TutorialStep.State_04_006:
            case TutorialStep.State_04_007:
            case TutorialStep.State_04_009:
            case TutorialStep.State_04_010:
            case TutorialStep.State_04_012:

            case TutorialStep.State_02_001:
            case TutorialStep.State_02_004:
            case TutorialStep.State_02_005:
            case TutorialStep.State_02_008:
            case TutorialStep.State_02_010:
                {
                    OnProceedTutorialStep(tutorialId);
                }
                break;
            case TutorialStep.State_06_015:
            case TutorialStep.State_02_011:
                {
                    TutorialManager.Instance.MoveNextStep();
                    UIPanelVictory.overrideNextSceneId = "Map";
                }
                break;
            case TutorialStep.State_04_013:
                {
                    TutorialManager.Instance.MoveNextStep();
                    UIPanelVictory.overrideNextSceneId = "Map";
                }
                break;
            default:
                {
                    setUIState(TutorialUIItem.None);

                    // The text key is built from the enum name, e.g. State_01_001 becomes
                    // txt_tut_state_01_001.
                    string key = "txt_tut_" + tutorialId.ToString().ToLower();
                    string text = LocalLang.findTextWithStringId(key);
                    GameConsole.LogFormat("WILL SHOW POPUP {0}:{1}", key, text);

                    // Resubscribing after a removal keeps exactly one OnTutorialPopUpResult
                    // handler on the popup. The step id stored on the popup tells that handler
                    // which step the answer belongs to.
                    popupTutorialMessage.OnPanelHidden -= OnTutorialPopUpResult;
                    popupTutorialMessage.OnPanelHidden += OnTutorialPopUpResult;
                    popupTutorialMessage.Message = text;
                    popupTutorialMessage.tutorialStep = tutorialId;

                    if (tutorialId == TutorialStep.State_06_009)
                    {
                        popupTutorialMessage.tutorialStep = tutorialId;
                    }
                    PanelManager.main.showDialog(popupPanelMessage);
                }
                break;
        }
    }

    /// <summary>
    /// Starts an interactive step, or through the default branch treats the step as read and moves
    /// on. Each case saves the UI snapshot, narrows input, highlights the slot to use and
    /// subscribes the first handler of the step's chain.
    /// </summary>
    public void OnProceedTutorialStep(TutorialStep step)
    {
        GameConsole.LogFormat("Proceeding to TUTORIAL {0}", step.ToString());
        switch (step)
        {
            case TutorialStep.State_02_001:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFront);
                    selectUnit(Slots.Center);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_01_003_1;
                }
                break;
            case TutorialStep.State_02_004:
                {
                    // Swap positions Bottom Left with Top Right
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFrontRight);
                    selectUnit(Slots.TopRight);

                    // Arrow prefab 0 starts at the TopRight unit, which enableSlotMovement lets
                    // move only to BottomLeft.
                    showArrow(0, slotUnitFrontRight.center.position);

                    slotUnitFrontRight.AsUnit.enableSlotMovement(Slots.BottomLeft);

                    BattleHandler.Instance.OnUnitDraggingEnded += OnUnitDraggingEnded_02_004_1;
                }
                break;

            case TutorialStep.State_02_005:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitBack);

                    selectUnit(Slots.BottomLeft);
                    // Overlay balloon above the back unit's skill helper, anchored at the helper's
                    // top edge.
                    showBaloonInfo(slotUnitBack.AsUnit.helper.skillHelper.gameObject.transform as RectTransform, LocalLang.findTextWithStringId("txt_tut_state_02_005_1"), BaloonDirection.BALOON_DIR_DOWN, BaloonOverlay.BALOON_OVERLAY_SHOW, BaloonIcon.BALOON_DIR_INFO, BaloonTargetCorner.BALOON_DIR_TOP);
                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_02_005_1;
                }
                break;

            case TutorialStep.State_02_008:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFrontLeft);
                    selectUnit(Slots.TopLeft);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_02_008_1;
                }
                break;

            // Only the allied front units whose canMove() returns true are highlighted and
            // enabled; the mask is built alongside.
            case TutorialStep.State_02_010:
                {
                    startTutorialStep(step);

                    TutorialUIItem item = TutorialUIItem.None;

                    if (slotUnitFront.canMove())
                    {
                        selectUnit(Slots.Center);
                        item |= TutorialUIItem.UnitFront;
                    }
                    if (slotUnitFrontLeft.canMove())
                    {
                        selectUnit(Slots.TopLeft);
                        item |= TutorialUIItem.UnitFrontLeft;
                    }
                    if (slotUnitFrontRight.canMove())
                    {
                        selectUnit(Slots.TopRight);
                        item |= TutorialUIItem.UnitFrontRight;
                    }
                    setUIState(item);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_02_010_1;
                }
                break;

            case TutorialStep.State_04_002:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFront);
                    selectUnit(Slots.Center);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_04_002_1;
                }
                break;

            case TutorialStep.State_04_005:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFrontLeft);
                    selectUnit(Slots.TopLeft);

                    showArrow(2, slotUnitFrontLeft.center.position);

                    slotUnitFrontLeft.AsUnit.enableSlotMovement(Slots.TopRight);

                    BattleHandler.Instance.OnUnitDraggingEnded += OnUnitDraggingEnded_04_005_1;
                }
                break;

            case TutorialStep.State_04_009:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitBack);
                    selectUnit(Slots.BottomLeft);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_04_009_1;
                }
                break;

            case TutorialStep.State_04_010:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFront);
                    selectUnit(Slots.Center);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_04_010_1;
                }
                break;

            case TutorialStep.State_04_012:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFront);
                    selectUnit(Slots.Center);

                    showBaloonInfo(slotUnitFront.AsUnit.helper.skillHelper.gameObject.transform as RectTransform, LocalLang.findTextWithStringId("txt_tut_state_04_012_1"), BaloonDirection.BALOON_DIR_UP, BaloonOverlay.BALOON_OVERLAY_SHOW, BaloonIcon.BALOON_DIR_INFO, BaloonTargetCorner.BALOON_DIR_BOTTOM);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_04_012_1;
                }
                break;

            case TutorialStep.State_06_003:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFront);
                    selectUnit(Slots.Center);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_06_003_1;
                }
                break;

            case TutorialStep.State_06_005:
                {
                    startTutorialStep(step);

                    setUIState(TutorialUIItem.ButtonInventory);
                    UIPanelInventory popUpPanelInventory = PanelManager.main.findPopUp("popUpInventory") as UIPanelInventory;
                    popUpPanelInventory.OnPanelShown += OnPanelShown_06_005_1;
                    // A hand balloon, so overlay clicks are ignored and the player has to press
                    // the inventory button, whose popup then triggers OnPanelShown_06_005_1.
                    showBaloonInfo(buttonInventory.transform as RectTransform, LocalLang.findTextWithStringId("txt_tut_state_06_005_10"), BaloonDirection.BALOON_DIR_DOWN_RIGHT, BaloonOverlay.BALOON_OVERLAY_SHOW, BaloonIcon.BALOON_DIR_HAND, BaloonTargetCorner.BALOON_DIR_TOP);
                }
                break;

            case TutorialStep.State_06_006:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFront);
                    selectTargetUnit(Slots.Center);
                    // The target marker goes on the allied center and Center is pinned before
                    // anything is chosen; the chain continues when an item is used.
                    BattleSlots.FindSelectedTargetWillSelectSpecificSlot = Slots.Center;
                    BattleHandler.Instance.OnItemUsed += OnItemUsed_06_006_1;
                }
                break;

            case TutorialStep.State_06_010:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFrontRight);
                    selectUnit(Slots.TopRight);
                    
                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_06_010_1;
                }
                break;

            case TutorialStep.State_06_012:
                {
                    startTutorialStep(step);
                    setUIState(TutorialUIItem.UnitFrontLeft);
                    selectUnit(Slots.TopLeft);

                    BattleHandler.Instance.OnUnitSelected += OnUnitSelected_06_012_1;
                }
                break;

            // Steps with no case here are counted as done: the manager advances and the next step
            // is scheduled. This covers State_04_006, State_04_007, State_06_007 and State_06_014
            // from the list in showTutorialStep, and any popup step confirmed with Ok.
            default:
                {
                    TutorialManager.Instance.MoveNextStep();
                    showDelayedTutorialStep();
                }
                break;
        }
    }

    /// <summary>
    /// Handles Cancel on a popup. Explanation steps are skipped in groups by jumping to the next
    /// interactive step, e.g. State_02_002 or State_02_003 goes to State_02_004; any other step
    /// advances by one.
    /// </summary>
    public void OnTutorialStepSkipped(TutorialStep step)
    {
        GameConsole.Log("SKIPPED");
        switch (step)
        {
            case TutorialStep.State_01_001:
            case TutorialStep.State_01_002:
            case TutorialStep.State_01_003:
                {
                    // Skip explaining UI and battle
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_02_001);
                    showDelayedTutorialStep();
                }
                break;
            case TutorialStep.State_02_002:
            case TutorialStep.State_02_003:
                {
                    // Dragging tutorial
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_02_004);
                    showDelayedTutorialStep();
                }
                break;
            case TutorialStep.State_02_006:
            case TutorialStep.State_02_007:
                {
                    // Direction tutorial
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_02_008);
                    showDelayedTutorialStep();
                }
                break;

            case TutorialStep.State_04_001:
                {
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_04_002);
                    showDelayedTutorialStep();
                }
                break;
            case TutorialStep.State_04_003:
            case TutorialStep.State_04_004:
                {
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_04_005);
                    showDelayedTutorialStep();
                }
                break;

            case TutorialStep.State_04_008:
                {
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_04_009);
                    showDelayedTutorialStep();
                }
                break;
            case TutorialStep.State_04_011:
                {
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_04_012);
                    showDelayedTutorialStep();
                }
                break;

            case TutorialStep.State_06_008:
            case TutorialStep.State_06_009:
                {
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_06_010);
                    showDelayedTutorialStep();
                }
                break;

            default:
                {
                    TutorialManager.Instance.MoveNextStep();
                    showDelayedTutorialStep();
                }
                break;
        }
    }

    /// <summary>
    /// Shared end of every interactive chain. It advances first, then restores the input snapshot
    /// from startTutorialStep, then schedules the next step, which blocks input again until that
    /// step is shown.
    /// </summary>
    public void OnTutorialStepDone()
    {
        GameConsole.Log("STEP DONE");
        TutorialManager.Instance.MoveNextStep();
        restoreSaveUIState();
        showDelayedTutorialStep();
    }

    /// <summary>
    /// Called when the message popup hides. Ok proceeds with the step stored on the popup and
    /// Cancel skips ahead; any other result does nothing, and the tutorial waits.
    /// </summary>
    public void OnTutorialPopUpResult()
    {
        DialogResult diagResult = popupTutorialMessage.PanelDialogResult;

        if (diagResult == DialogResult.Ok)
        {
            OnProceedTutorialStep(popupTutorialMessage.tutorialStep);
        }
        else
            if (diagResult == DialogResult.Cancel)
        {
            OnTutorialStepSkipped(popupTutorialMessage.tutorialStep);
        }
    }
}
