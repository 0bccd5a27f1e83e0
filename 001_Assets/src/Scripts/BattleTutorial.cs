/*
 * Drives tutorial hints from battle events. Start attaches handlers to the BattleHandler
 * singleton's events. The turn-start, selection and deselection handlers pick a hint from which
 * side is acting and whether units can still move, then pass the hint text to showMessage. A
 * string-keyed table of flags holds tutorial state, and each hint is shown only while the
 * tutorial_player_turn flag reads false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;
using Slots = Saga.Common.Slots;
using SlotStates = Saga.Common.SlotStates;
using SkillStats = Saga.Common.SkillStats;
using SkillTypes = Saga.Common.SkillTypes;
using Random = UnityEngine.Random;

public class BattleTutorial : MonoBehaviour {

    /// <summary>
    /// Named tutorial flags. A name that was never set reads as whatever default the caller passes.
    /// </summary>
    public Dictionary<string, bool> conditions = new Dictionary<string, bool>();
    
    /// <summary>
    /// Returns the stored flag, or defaultValue when the name is absent. The handlers pass false
    /// for tutorial_player_turn, so hints show until that flag is stored as true.
    /// </summary>
    public bool getValue(string aName, bool defaultValue = false) {
        if (conditions.ContainsKey(aName)) {
            return conditions[aName];    
        }
        return defaultValue;
    }

    /// <summary>
    /// The second argument is the value stored. Calling setValue with only a name stores true and
    /// overwrites any earlier value.
    /// </summary>
    public void setValue(string aName, bool defaultValue = true) {
        conditions[aName] = defaultValue;
    }
    
    public void showMessage(string text) {
    }
    
    void Start() {
        //setup event listeners
        BattleHandler.Instance.OnUnitAdded += this.OnUnitAdded;
        BattleHandler.Instance.OnUnitRemoved += this.OnUnitRemoved;

        BattleHandler.Instance.OnUnitInitialized += this.OnUnitInitialized;
        BattleHandler.Instance.OnUnitDeinitialized += this.OnUnitDeinitialized;

        BattleHandler.Instance.OnUnitActivated += this.OnUnitActivated;
        BattleHandler.Instance.OnUnitDeactivated += this.OnUnitDeactivated;

        BattleHandler.Instance.OnTurnChanged += this.OnTurnChanged;
        BattleHandler.Instance.OnTurnTimeOut += this.OnTurnTimeOut;
        BattleHandler.Instance.OnTurnEnded += this.OnTurnEnded;
        BattleHandler.Instance.OnTurnStarted += this.OnTurnStarted;

        BattleHandler.Instance.OnUnitTouchBegun += this.OnUnitTouchBegun;
        BattleHandler.Instance.OnUnitTouchEnded += this.OnUnitTouchEnded;
        BattleHandler.Instance.OnUnitTouchMoved += this.OnUnitTouchMoved;

        BattleHandler.Instance.OnUnitSelected += this.OnUnitSelected;
        BattleHandler.Instance.OnUnitDeselected += this.OnUnitDeselected;

        BattleHandler.Instance.OnUnitDraggingStarted += this.OnUnitDraggingStarted;
        BattleHandler.Instance.OnUnitDraggingEnded += this.OnUnitDraggingEnded;

        BattleHandler.Instance.OnUnitSlotChanged += this.OnUnitSlotChanged;
        BattleHandler.Instance.OnUnitDraggingOverSlotStarted += this.OnUnitDraggingOverSlotStarted;
        BattleHandler.Instance.OnUnitDraggingOverSlotEnded += this.OnUnitDraggingOverSlotEnded;

        BattleHandler.Instance.OnTargetSelected += this.OnTargetSelected;
    }

    void OnUnitAdded(BattleSlotBase unit) {
    }

    void OnUnitRemoved(BattleSlotBase unit) {
    }

    void OnUnitInitialized(BattleSlotBase unit) {
    }

    void OnUnitDeinitialized(BattleSlotBase unit) {
    }

    void OnUnitActivated(BattleSlotBase unit) {
    }

    void OnUnitDeactivated(BattleSlotBase unit) {
    }

    void OnTurnChanged(Relation turn) {
    }

    void OnTurnTimeOut(Relation turn) {
    }

    void OnTurnEnded(Relation turn) {
    }

    void OnTurnStarted(Relation turn) {
        // Hints are shown only while the tutorial_player_turn flag is false or unset.
        if (!getValue("tutorial_player_turn", false)) {              
            if (turn == Relation.ALLY) { //ALLY = Player
                //player turn
                var canmove = BattleController.Instance.AllSlots.WithRelation(Relation.ALLY).CanMove();
                if (canmove.Count > 0) { //has units that can still move
                    showMessage("Select your character");    
                } else { //all units have already moved
                    showMessage("You can not move right now. Push the <Change> button...");    
                }
            } else {
                // On the enemy's turn, the hint depends on whether any enemy can still move. With
                // none left, control is described as returning to the player.
                var canmove = BattleController.Instance.AllSlots.WithRelation(Relation.ENEMY).CanMove();
                if (canmove.Count > 0) { //enemy has units that can still move
                    showMessage("Wait for the enemy to make his move...");    
                } else { //all units have already moved
                    showMessage("Your turn again. Select your character");
                }
            }
        }
    }


    void OnUnitTouchBegun(BattleSlotBase unit) {
    }

    void OnUnitTouchEnded(BattleSlotBase unit) {
    }

    void OnUnitTouchMoved(BattleSlotBase unit) {
    }

    void OnUnitSelected(BattleSlotBase unit) {
        if (!getValue("tutorial_player_turn", false)) {                
            // The hint depends on the selected unit's side and, for an ally, on whether it can
            // still move.
            if (unit.Relation == Relation.ALLY) { //ALLY = PLAYER
                if (unit.canMove()) {
                    showMessage("Select a target for this character!");
                } else {
                    showMessage("This unit can not move right now...");
                }
            } else {
                showMessage("This is a hostile unit");
            }
        }
    }

    void OnTargetSelected(BattleSlotBase unit, BattleSlotBase target) {
        if (!getValue("tutorial_player_turn", false)) {                
        }
    }

    void OnUnitDeselected(BattleSlotBase unit) {
        if (!getValue("tutorial_player_turn", false)) {       
            //player deselected a unit, and now can select another one.          
            var canmove = BattleController.Instance.AllSlots.AllNotEmpty().CanMove();
            if (canmove.Count > 0) { //has units that can still move
                showMessage("Select your character");    
            } else { //all units have already moved
                showMessage("You can not move right now. Push the <Change> button...");    
            }
        }
    }

    void OnUnitDraggingStarted(BattleSlotBase unit) {
    }

    void OnUnitDraggingEnded(BattleSlotBase unit) {
    }

    void OnUnitSlotChanged(BattleSlotBase unit, Slots slot) {
    }

    void OnUnitDraggingOverSlotStarted(BattleSlotBase unit, Slots slot) {
    }

    void OnUnitDraggingOverSlotEnded(BattleSlotBase unit, Slots slot) {
    }
}
