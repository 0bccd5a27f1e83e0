/*
 * Shows a one-time battle hint that leads the player to the monster info button. Start subscribes
 * to turn starts only if tutorial progress allows it and the PlayerPrefs flag is unset. On the
 * player's turn, a living enemy monster in the center slot gets a balloon and the flag is saved.
 * Selecting an enemy moves the balloon to the info button and watches four events. Selecting one
 * of the player's own units, or skipping, deselecting or reselecting at the second step, re-arms
 * the turn-start handler; pressing the button ends the chain. Each handler unsubscribes its step
 * before arming the next.
 */
using UnityEngine;

public class SubsequentBattleTutorial : MonoBehaviour {

    public bool debug;
    public GameObject baloonPrefabRight;
    public GameObject baloonPrefabDown;

    GameObject lastBaloon;

    /// <summary>
    /// The setter ignores value and always stores 1 and saves, so the flag can only be cleared
    /// through the debug path in Start.
    /// </summary>
    public bool HasShownMonsterInfoButton {
        get {
            return PlayerPrefs.GetInt("hasShownMonsterInfoButton", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("hasShownMonsterInfoButton", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// True once tutorial progress is finished or has reached Explain_Popups or any later step in
    /// the enum's order.
    /// </summary>
    public bool CanShowTutorial {
        get {
            var cts = TutorialManager.Instance.CurrentStep;
            return cts == TutorialStep.State_Finished || cts >= TutorialStep.Explain_Popups;
        }
    }

    void Start() {
        // Also resets a second key that this class never reads.
        if (debug) {
            PlayerPrefs.SetInt("hasShownMonsterInfoButton", 0);
            PlayerPrefs.SetInt("hasShownMonsterSkillsPopup", 0);
        }

        if (CanShowTutorial && !HasShownMonsterInfoButton) {
            BattleHandler.Instance.OnTurnStarted += Instance_OnTurnStarted;
        }



    }

    /// <summary>
    /// The handler removes itself first so it runs once per arming. If no living enemy monster sits
    /// in the center slot, nothing re-subscribes and the flag stays unset for this battle.
    /// </summary>
    void Instance_OnTurnStarted(Saga.Common.Relation turn) {
        if (turn == Saga.Common.Relation.Own) {
            BattleHandler.Instance.OnTurnStarted -= Instance_OnTurnStarted;
            BattleSlotMonster monster = BattleController.Instance.AllSlots.WithRelation(Saga.Common.Relation.Enemy).Alive().AtSlot(Saga.Common.Slots.Center) as BattleSlotMonster;
            if (monster != null) {
                HasShownMonsterInfoButton = true;
                BattleHandler.Instance.OnUnitSelected += Instance_OnUnitSelected;
                showBaloonInfo(monster.helper.monsterBar.transform.position, LocalLang.findTextWithStringId("txt_tut_tap_monster_info"));
            }
        }
    }

    /// <summary>
    /// Own-side units route to the branch that re-arms the turn-start handler; any other relation
    /// advances to the button step.
    /// </summary>
    void Instance_OnUnitSelected(BattleSlotBase unit) {
        if (unit.Relation == Saga.Common.Relation.Own) {
            OnMonsterSelected(false);
        } else {
            OnMonsterSelected(true);
        }
    }

    /// <summary>
    /// Only the false branch goes back to waiting for the next own turn. The true branch subscribes
    /// all four handlers that end the second step.
    /// </summary>
    void OnMonsterSelected(bool selected) {
        BattleHandler.Instance.OnUnitSelected -= Instance_OnUnitSelected;
        hideBaloonInfo();

        if (selected) {
            showBaloonInfo(BattleController.Instance.battlePanel.buttonInfo.transform.position, LocalLang.findTextWithStringId("txt_tut_push_monster_info"), true);
            BattleHandler.Instance.OnButtonUnitInfoPushed += Instance_OnButtonUnitInfoPushed;
            BattleHandler.Instance.OnUnitSelected += Instance_OnUnitSelected1;
            BattleHandler.Instance.OnTurnSkipped += Instance_OnTurnSkipped;
            BattleHandler.Instance.OnUnitDeselected += Instance_OnUnitDeselected;
        } else
            BattleHandler.Instance.OnTurnStarted += Instance_OnTurnStarted;

    }

    void OnUnitInfoButtonPushed(bool pushedOrSkipped) {
        BattleHandler.Instance.OnTurnSkipped -= Instance_OnTurnSkipped;
        BattleHandler.Instance.OnButtonUnitInfoPushed -= Instance_OnButtonUnitInfoPushed;
        BattleHandler.Instance.OnUnitSelected -= Instance_OnUnitSelected1;
        BattleHandler.Instance.OnUnitDeselected -= Instance_OnUnitDeselected;
        hideBaloonInfo();

        // Removing before adding keeps at most one subscription, because -= removes a single
        // instance of the delegate.
        if (!pushedOrSkipped) {
            BattleHandler.Instance.OnTurnStarted -= Instance_OnTurnStarted;
            BattleHandler.Instance.OnTurnStarted += Instance_OnTurnStarted;
        }
    }

    void Instance_OnTurnSkipped(Saga.Common.Relation turn) {
        OnUnitInfoButtonPushed(false);
    }

    void Instance_OnButtonUnitInfoPushed() {
        OnUnitInfoButtonPushed(true);
    }

    void Instance_OnUnitDeselected(BattleSlotBase unit) {
        OnUnitInfoButtonPushed(false);
    }

    void Instance_OnUnitSelected1(BattleSlotBase unit) {
        OnUnitInfoButtonPushed(false);
    }

    /// <summary>
    /// The balloon is parented to the canvas that holds the battle panel. Its scale is reset to one
    /// after SetParent and z is zeroed. right picks the prefab that points sideways instead of
    /// down.
    /// </summary>
    public void showBaloonInfo(Vector2 position, string text, bool right = false) {
        var canvas = BattleController.Instance.battlePanel.transform.parent.GetComponent<Canvas>();
        var canvasTransform = canvas.transform;
        lastBaloon = (GameObject)Instantiate(right ? baloonPrefabRight : baloonPrefabDown);
        lastBaloon.transform.SetParent(canvasTransform);
        lastBaloon.transform.localScale = Vector3.one;
        lastBaloon.transform.position = new Vector3(position.x, position.y, 0);
        lastBaloon.GetComponent<UIBaloonInfo>().Text = text;

    }

    /// <summary>
    /// Only the most recent balloon is referenced, so this destroys that one alone.
    /// </summary>
    public void hideBaloonInfo() {
        if (lastBaloon) {
            Destroy(lastBaloon);
        }
    }



    void Update() {


    }
}
