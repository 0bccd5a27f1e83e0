/*
 * Holds the target-selection step and two pack-related nodes. SelectTarget reads the caster from
 * its Unit input and waits for a target selection, a deselection or a skip; the handler that
 * responds calls end before it fires its event. Under autoFight, start picks a target or skips at
 * once. ShufflePack and StopPackMusic are separate nodes for the current pack.
 */
using Saga;
using UnityEngine;
using Saga.Database;
using Saga.Common;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Unit", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	
	[FlowgraphOutput("caster", AnchorType.Other)]
	[FlowgraphOutput("target", AnchorType.Other)]
	
	[FlowgraphOutput("OnSelected", AnchorType.Event)]
	[FlowgraphOutput("OnDeselected", AnchorType.Event)]
	[FlowgraphOutput("OnSkipped", AnchorType.Event)]
	public class SelectTarget : Node
	{
		/// <summary>
		/// Set from the Unit input on each start.
		/// </summary>
		[HideInInspector]
		public BattleSlotBase caster;
		public bool anyIfNone = true;

		public SelectTarget() : base() { }
		
		public void Sync()
		{
			start();
		}
		
		/// <summary>
		/// base.start and the subscriptions run before the autoFight check, so an immediate target
		/// or skip can detach the handlers through end. No target found under autoFight means a
		/// skip.
		/// </summary>
		public override void start()
		{
			base.start();
			
			caster = getInputValue("Unit", null) as BattleSlotBase;
			
			BattleHandler.Instance.OnTargetSelected += OnTargetSelected;
			BattleHandler.Instance.OnUnitDeselected += OnUnitDeselected;
			BattleHandler.Instance.OnItemDeselected += OnItemDeselected;
			BattleController.Instance.battlePanel.OnPushedSkip += OnPushedSkip;
			
			if (BattleController.Instance && PlayerInfo.sharedInstance.settings.autoFight) {
				BattleSlotBase slot = BattleController.Instance.AllSlots.FindSelectedTarget(caster, anyIfNone);
				if (slot) {
					OnTargetSelected(caster, slot);
				} else {
					OnPushedSkip();
				}
			}
		}

		/// <summary>
		/// Unsubscribes, sends an "is" message with the item ID in PVP, and fires OnDeselected.
		/// </summary>
		private void OnItemDeselected(InventoryItemInfo item)
		{
			Debug.Log ("Item deselected: " + item.Title);
			end ();
			
			if (BattleController.Instance.battle.mode == BattleMode.PVP) {
				
				JSONClass d = new JSONClass ();
				d ["op"] = "is";
				d ["item"] = item.itemID.ToString ();
				AppWarpConnection.Instance.SendChat (d.ToString ());
			}
			SyncVia("OnDeselected");
		}
		
		
		private void OnPushedSkip()
		{
			end ();
			if (BattleController.Instance.battle.mode == BattleMode.PVP) {
				JSONClass d = new JSONClass ();
				d ["op"] = "sk";
				AppWarpConnection.Instance.SendChat (d.ToString ());
			}
			SyncVia("OnSkipped");
		}

		/// <summary>
		/// A caster deselection also fires OnDeselected, after sending "cd" with the unit's slot in
		/// PVP.
		/// </summary>
		private void OnUnitDeselected(BattleSlotBase unit)
		{
			end ();

			if (BattleController.Instance.battle.mode == BattleMode.PVP) {
				JSONClass d = new JSONClass ();
				d ["op"] = "cd";
				d ["slot"] = unit.Slot.ToString ();
				AppWarpConnection.Instance.SendChat (d.ToString ());
			}

			SyncVia("OnDeselected");
		}
		
		/// <summary>
		/// The caster output comes from the event's argument, which hides the caster field read at
		/// start.
		/// </summary>
		private void OnTargetSelected(BattleSlotBase caster, BattleSlotBase target)
		{
			end();

			setValue("caster", caster);
			setValue("target", target);
			if (BattleController.Instance.battle.mode == BattleMode.PVP) {
				
				JSONClass d = new JSONClass ();
				d ["op"] = "ts";
				// The PVP message "ts" carries the target's slot and relation, so the other side
				// can find the same slot.
				d ["slot"] = target.Slot.ToString();
				d ["relation"] = target.Relation.ToString();
				AppWarpConnection.Instance.SendChat (d.ToString ());
			}
			SyncVia("OnSelected");
		}

		/// <summary>
		/// All four handlers are removed only while BattleController.Instance exists, including the
		/// ones on the battle handler.
		/// </summary>
		public override void end ()
		{
			if (BattleController.Instance) {
				BattleController.Instance.battlePanel.OnPushedSkip -= OnPushedSkip;
				BattleHandler.Instance.OnTargetSelected -= OnTargetSelected;
				BattleHandler.Instance.OnUnitDeselected -= OnUnitDeselected;
				BattleHandler.Instance.OnItemDeselected -= OnItemDeselected;
			}

			base.end ();
		}

	}

	/// <summary>
	/// Sync calls start. Only the private OnFinished and OnFailed end the node and fire OnFinished,
	/// and a failure takes the same route as a success.
	/// </summary>
	[FlowgraphNode("Shuffle pack")]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnFinished", AnchorType.Event)]
	public class ShufflePack : Node
	{
		public ShufflePack() : base() { 
		}
		
		public void Sync()
		{
			start();
		}

		private void OnFinished()
		{
			end ();
			SyncVia("OnFinished");
		}

		private void OnFailed()
		{
			end ();
			SyncVia("OnFinished");
		}

		/// <summary>
		/// Always reports negative infinity as its progress.
		/// </summary>
		public override float GetProgress ()
		{
			return float.NegativeInfinity;
		}
		
	}

	/// <summary>
	/// Stops music on the pack selector's current UI pack. The controller, the selector and the
	/// pack are each checked first. Sync fires whether or not the music was stopped.
	/// </summary>
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class StopPackMusic : Node
	{

		public StopPackMusic() : base() { }
		
		public void Sync()
		{
			if(BattleController.Instance && BattleController.Instance.packSelector && BattleController.Instance.packSelector.currentUIPack){
				UIPack pack = BattleController.Instance.packSelector.currentUIPack;
				pack.stopMusic();
			}
			SyncVia("Sync");

		}



	}
}
