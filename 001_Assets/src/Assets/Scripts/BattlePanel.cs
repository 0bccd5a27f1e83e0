/*
 * Battle HUD component that links the skip, auto-fight and unit-info controls to the battle
 * handler and controller, and turns player input on or off as turns change. Start forces
 * auto-fight off, syncs the toggle and the time scale, and subscribes to unit-info presses. A
 * toggle change goes through OnAutoFightValueChanged, which stores the setting and resets the
 * controller UI before callPushedAuto raises the event and notifies the handler. setTurn raises a
 * static turn-change event and then chooses button and slot input from the battle mode, the
 * auto-fight setting and whose turn it is.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Common;

public class BattlePanel : MonoBehaviour {
	public Button buttonChangeTurn;
	public Button buttonInventory;
	public Button buttonMenu;
	
	public Toggle buttonAutoFight;
	public Button buttonInfo;
    public GameObject panelPvP;
    public GameObject player;

    public delegate void PushedDelegate();
    public event PushedDelegate OnPushedSkip;
    public delegate void PushedBoolDelegate(bool value);
    public event PushedBoolDelegate OnPushedAuto;

    public Image overlay;
    [HideInInspector]
    public bool _overrideCanChangeUI;

    /// <summary>
    /// A static event, shared by every panel instance.
    /// </summary>
    public static event OnStateChangedDelegate OnStateChangedEvent;

    public delegate void OnStateChangedDelegate(Relation turn);    

    /// <summary>
    /// Static, so the last announced turn survives across panel instances. It starts at Ally, so a
    /// first setTurn(Ally) raises no event.
    /// </summary>
    private static Relation old_turn = Relation.Ally;

	/// <summary>
	/// Raises the local event first, then reports a skipped turn for the Ally side.
	/// </summary>
	public void callPushedSkip()
	{
        if (OnPushedSkip != null) OnPushedSkip();

        BattleHandler.Instance.callTurnSkipped(Relation.Ally);
	}

    public void callPushedAuto(bool value)
	{		
		if (OnPushedAuto != null) OnPushedAuto(value);
		
		// Clears any selected caster whenever auto-fight is switched, in either direction.
		BattleController.Instance.DeselectCaster();

	    if(value)
            BattleHandler.Instance.callAutoFightActivated();
        else
            BattleHandler.Instance.callAutoFightDeactivated();
	}

	/// <summary>
	/// Auto-fight is reset to off at the start of every panel, whatever value was stored before.
	/// The toggle and Time.timeScale are then read back from the player settings.
	/// </summary>
	void Start ()
	{
		PlayerInfo.sharedInstance.settings.autoFight = false;
		updateAutoFightValue();
		updateBattleSpeedValue();


        BattleHandler.Instance.OnButtonUnitInfoPushed +=Instance_OnButtonUnitInfoPushed;
	}

    private void Instance_OnButtonUnitInfoPushed()
    {
        showUnitDescription();
    }

	/// <summary>
	/// Opens the popup for the unit last selected in the unit-info panel: the monster popup for the
	/// Monster fraction and the unit popup otherwise. It does nothing when no unit is selected.
	/// </summary>
	public void showUnitDescription ()
	{
        if (BattlePanelUnitInfo.LastSelectedUnit)
        {
            if (BattlePanelUnitInfo.LastSelectedUnit.Fraction == Fractions.Monster)
            {
                PanelManager.main.showDialog("popUpMonsterInfo");
            }
            else
            {
		        PanelManager.main.showDialog("popUpUnitInfo");
            }
        }
	}

    /// <summary>
    /// Records the unit as the selection and resets the tab index to 0 before choosing the popup in
    /// the same way as showUnitDescription.
    /// </summary>
    public void showUnitDescriptionAtSkill(BattleSlotBase unit)
    {
        BattlePanelUnitInfo.LastSelectedUnit = unit;
        BattlePanelUnitInfo.LastTabIndex = 0;

        if (BattlePanelUnitInfo.LastSelectedUnit)
        {
            if (BattlePanelUnitInfo.LastSelectedUnit.Fraction == Fractions.Monster)
            {
                PanelManager.main.showDialog("popUpMonsterInfo");
            }
            else
            {
                PanelManager.main.showDialog("popUpUnitInfo");
            }
        }
    }

	public void setAutofightValue(bool on)
	{
		buttonAutoFight.isOn = on;
	}

	/// <summary>
	/// The setting is written before resetUI and callPushedAuto, so both see the new value.
	/// autoSkip is switched on and saved only when it was off, while autoFight is changed in memory
	/// only.
	/// </summary>
	public void OnAutoFightValueChanged()
	{
		PlayerInfo.sharedInstance.settings.autoFight = buttonAutoFight.isOn;
		
		if(!PlayerInfo.sharedInstance.settings.autoSkip)
		{
			PlayerInfo.sharedInstance.settings.autoSkip = true;
			PlayerInfo.sharedInstance.Save();
		}
		BattleController.Instance.resetUI();

		callPushedAuto(PlayerInfo.sharedInstance.settings.autoFight);
	}

	/// <summary>
	/// Flips only the toggle's state.
	/// </summary>
	public void toggleAutofightValue()
	{
		buttonAutoFight.isOn = !buttonAutoFight.isOn;
	}

	void updateAutoFightValue()
	{
		buttonAutoFight.isOn = PlayerInfo.sharedInstance.settings.autoFight;
	}

	void updateBattleSpeedValue()
	{
		Time.timeScale = PlayerInfo.sharedInstance.getTimeScale();
	}

	/// <summary>
	/// In PvE, allied slots and both buttons are enabled only on the Ally turn without auto-fight.
	/// In any other mode, the Ally turn without auto-fight enables both allied and enemy slots, and
	/// auto-fight disables input on all slots. Nothing is changed when there is no controller or
	/// battle.
	/// </summary>
	public void setTurn(Relation turn)
	{
        // old_turn is updated only when the event has subscribers, so a change made with no
        // listeners is announced on a later call with that turn.
        if (old_turn != turn && OnStateChangedEvent != null)
        {
            old_turn = turn;
            OnStateChangedEvent(turn);
        }

        // A turn equal to default(Relation), the enum's zero value, still updates the UI despite
        // the override.
        if (_overrideCanChangeUI && turn != default(Relation))
        {
            GameConsole.Log("BATTLE PANEL OVERRIDE = TRUE");
            return;
        }
		
		if(BattleController.Instance && BattleController.Instance.battle != null)
		{
			if(BattleController.Instance.battle.mode == BattleMode.PvE)
			{
				if(PlayerInfo.sharedInstance.settings.autoFight)
				{
					buttonInventory.interactable = false;
					buttonChangeTurn.interactable = false;
					
					BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Relation.Ally);
					
					foreach(BattleSlotBase slot in slots)
					{
						slot.setInput(false);
					}
				}
				else
				{
					if(turn == Relation.Ally)
					{
						buttonInventory.interactable = true;
						buttonChangeTurn.interactable = true;
						
						BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Relation.Ally);
						
						foreach(BattleSlotBase slot in slots)
						{
							slot.setInput(true);
						}
					}
					else
					{
						buttonInventory.interactable = false;
						buttonChangeTurn.interactable = false;
						
						BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Relation.Ally);
						
						foreach(BattleSlotBase slot in slots)
						{
							slot.setInput(false);
						}
					}
				}
			}
			else
			{
				if(PlayerInfo.sharedInstance.settings.autoFight)
				{
					buttonInventory.interactable = false;
					buttonChangeTurn.interactable = false;
					
					// Auto-fight here disables all slots, not only the allied ones.
					BattleSlots slots = BattleController.Instance.AllSlots;
					
					foreach(BattleSlotBase slot in slots)
					{
						slot.setInput(false);
					}
				}
				else
				{
					if(turn == Relation.Ally)
					{
						buttonInventory.interactable = true;
						buttonChangeTurn.interactable = true;
						
						BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Relation.Ally);
						
						foreach(BattleSlotBase slot in slots)
						{
							slot.setInput(true);
						}
						
						// Outside PvE, enemy slots also take input on the Ally turn.
						slots = BattleController.Instance.AllSlots.WithRelation(Relation.Enemy);
						
						foreach(BattleSlotBase slot in slots)
						{
							slot.setInput(true);
						}
					}
					else
					{
						buttonInventory.interactable = false;
						buttonChangeTurn.interactable = false;
						
						BattleSlots slots = BattleController.Instance.AllSlots.WithRelation(Relation.Ally);
						
						foreach(BattleSlotBase slot in slots)
						{
							slot.setInput(false);
						}
						
						slots = BattleController.Instance.AllSlots.WithRelation(Relation.Enemy);
						
						foreach(BattleSlotBase slot in slots)
						{
							slot.setInput(false);
						}
					}
				}
			}
		}

	}
	
}
