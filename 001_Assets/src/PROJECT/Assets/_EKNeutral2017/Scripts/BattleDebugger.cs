/*
 * Subscribes once, in Start, to the battle handler singleton's unit, turn, input, action and
 * effect events, and writes a warning-level line to the game console for effect changes, skills,
 * actions and turn changes. Every other handler has an empty body and only keeps its subscription
 * in place. The singleton has to exist before Start runs, since each subscription goes through
 * BattleHandler.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Saga.Database.Entities;
using Action = Saga.Database.Entities.Action;
public class BattleDebugger : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		// Every line below dereferences BattleHandler.Instance, so a null instance at this point
		// throws before any handler is attached.
		BattleHandler.Instance.OnUnitAdded += OnUnitAdded;
		BattleHandler.Instance.OnUnitRemoved += OnUnitRemoved;
		BattleHandler.Instance.OnUnitInitialized += OnUnitInitialized;
		BattleHandler.Instance.OnUnitDeinitialized += OnUnitDeinitialized;
		BattleHandler.Instance.OnUnitActivated += OnUnitActivated;
		BattleHandler.Instance.OnUnitDeactivated += OnUnitDeactivated;

		// Of the four turn events, only OnTurnChanged writes anything; the timeout, end and start
		// handlers are empty.
		BattleHandler.Instance.OnTurnChanged += OnTurnChanged;
		BattleHandler.Instance.OnTurnTimeOut += OnTurnTimeOut;
		BattleHandler.Instance.OnTurnEnded += OnTurnEnded;
		BattleHandler.Instance.OnTurnStarted += OnTurnStarted;

		// Touch, selection, drag and slot events are attached to empty handlers, while target
		// selection, action and skill events are also attached here.
		BattleHandler.Instance.OnUnitTouchBegun += OnUnitTouchBegun;
		BattleHandler.Instance.OnUnitTouchEnded += OnUnitTouchEnded;
		BattleHandler.Instance.OnUnitTouchMoved += OnUnitTouchMoved;
		BattleHandler.Instance.OnUnitSelected += OnUnitSelected;
		BattleHandler.Instance.OnUnitDeselected += OnUnitDeselected;
		BattleHandler.Instance.OnUnitDraggingStarted += OnUnitDraggingStarted;
		BattleHandler.Instance.OnUnitDraggingEnded += OnUnitDraggingEnded;
		BattleHandler.Instance.OnUnitSlotChanged += OnUnitSlotChanged;
		BattleHandler.Instance.OnUnitDraggingOverSlotStarted += OnUnitDraggingOverSlotStarted;
		BattleHandler.Instance.OnUnitDraggingOverSlotEnded += OnUnitDraggingOverSlotEnded;
		BattleHandler.Instance.OnTargetSelected += OnTargetSelected;
		BattleHandler.Instance.OnActionPerformed += OnActionPerformed;
		BattleHandler.Instance.OnSkillPerformed += OnSkillPerformed;

		// The three effect-lifecycle events are the only ones whose handlers always log.
		BattleHandler.Instance.OnEffectAdded += OnEffectAdded;
		BattleHandler.Instance.OnEffectUpdated += OnEffectUpdated;
		BattleHandler.Instance.OnEffectRemoved += OnEffectRemoved;
	}

	private void OnEffectAdded(Effect effect, BattleSlotBase target)
	{
		// Reads effect.action.Title and target.Title, so both the effect's action and the target
		// must be non-null for the log line to build.
		GameConsole.LogWarning("Effect " + effect.action.Title + " applied on " + target.Title);
	}

	private void OnEffectUpdated(Effect effect)
	{
		GameConsole.LogWarning("Effect updated" + effect.action.Title);
	}

	private void OnEffectRemoved(Effect effect, BattleSlotBase target)
	{
		GameConsole.LogWarning("Effect " + effect.action.Title + " removed from " + target.Title);
	}

	private void OnSkillPerformed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		// Without a caster, the event is reported as coming from the player, so caster-less skills
		// still log the target's name.
		if (caster)
		{
			GameConsole.LogWarning(caster.Title + " performed skill on " + target.Title);
		}
		else
		{
			GameConsole.LogWarning("Player performed skill on " + target.Title);
		}
	}

	/// <summary>
	/// The flag and power are received, but only the flag is printed.
	/// </summary>
	private void OnActionPerformed(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power)
	{
		if (caster)
		{
			// The action type and the flag are turned to text and placed after the target in
			// square brackets, for example "[flag]".
			GameConsole.LogWarning(caster.Title + " performed " + action.Type.ToString() + " on " + target.Title + "[" + flag + "]");
		}
		else
		{
			GameConsole.LogWarning("Player performed " + action.Type.ToString() + " on " + target.Title + "[" + flag + "]");
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	#region Callbacks
	/// <summary>
	/// Handlers in this region exist only to satisfy the event signatures; apart from OnTurnChanged
	/// they do nothing.
	/// </summary>
	private void OnTargetSelected (BattleSlotBase unit, BattleSlotBase target)
	{
	}

	private void OnUnitAdded (BattleSlotBase unit)
	{
	}

	private void OnUnitRemoved (BattleSlotBase unit)
	{
	}

	private void OnUnitInitialized (BattleSlotBase unit)
	{
	}

	private void OnUnitDeinitialized (BattleSlotBase unit)
	{
	}

	private void OnUnitActivated (BattleSlotBase unit)
	{
	}

	private void OnUnitDeactivated (BattleSlotBase unit)
	{
	}

	private void OnTurnChanged (Saga.Common.Relation turn)
	{
		// Concatenation turns the Relation value into its text name.
		GameConsole.LogWarning("OnTurnChanged " + turn);
	}

	private void OnTurnTimeOut (Saga.Common.Relation turn)
	{
	}

	private void OnTurnEnded (Saga.Common.Relation turn)
	{
	}

	private void OnTurnStarted (Saga.Common.Relation turn)
	{
	}

	private void OnUnitTouchBegun (BattleSlotBase unit)
	{
	}

	private void OnUnitTouchEnded (BattleSlotBase unit)
	{
	}

	private void OnUnitTouchMoved (BattleSlotBase unit)
	{
	}

	private void OnUnitSelected (BattleSlotBase unit)
	{
	}

	private void OnUnitDeselected (BattleSlotBase unit)
	{
	}

	private void OnUnitDraggingStarted (BattleSlotBase unit)
	{
	}

	private void OnUnitDraggingEnded (BattleSlotBase unit)
	{
	}

	/// <summary>
	/// The slot argument is received by this and the two drag-over handlers, but none of them uses
	/// it.
	/// </summary>
	private void OnUnitSlotChanged (BattleSlotBase unit, Saga.Common.Slots slot)
	{
	}

	private void OnUnitDraggingOverSlotStarted (BattleSlotBase unit, Saga.Common.Slots slot)
	{
	}

	private void OnUnitDraggingOverSlotEnded (BattleSlotBase unit, Saga.Common.Slots slot)
	{
	}
	#endregion
}
