/*
 * Waits for the player to pick a caster unit or an inventory item, or to skip, and then fires
 * OnSelectedUnit, OnSelectedItem or OnSkipped. Sync calls start, which subscribes to the battle
 * handler's selection events and the battle panel's skip and auto buttons, then applies the
 * auto-fight and auto-skip settings. Each successful handler marks target slots, calls end to
 * unsubscribe, sets caster and skill, and fires its event. In PVP mode every choice is also sent
 * as a JSON chat message, with an op code identifying it.
 */
using System;
using System.Collections.Generic;
using Saga;
using UnityEngine;
using Saga.Database;
using Saga.Common;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphOutput("caster", AnchorType.Other)]
	[FlowgraphOutput("skill", AnchorType.Other)]
	[FlowgraphOutput("OnSelectedItem", AnchorType.Event)]
	[FlowgraphOutput("OnSelectedUnit", AnchorType.Event)]
	[FlowgraphOutput("OnSkipped", AnchorType.Event)]

	[FlowgraphInput("Sync", AnchorType.Default)]
	public class SelectCasterOrItem : Node
	{
		/// <summary>
		/// Passed to the caster and target searches.
		/// </summary>
		public bool anyIfNone = true;
		
		public SelectCasterOrItem() : base() { }

		public void Sync()
		{
			start();
		}
		

		/// <summary>
		/// Does nothing unless autoFight or autoSkip is on. If a caster is found, it is selected
		/// only under autoFight; with autoSkip alone, the node keeps waiting. If no caster is
		/// found, the skip is taken, because one of the two settings must be on to reach that
		/// branch.
		/// </summary>
		void checkAutoFightAndSkip()
		{
			if (PlayerInfo.sharedInstance.settings.autoFight || PlayerInfo.sharedInstance.settings.autoSkip) {
				BattleSlotBase slot = BattleController.Instance.AllSlots.FindCaster (Relation.Human, anyIfNone);
				if (slot) {
					if (PlayerInfo.sharedInstance.settings.autoFight) {
						OnCasterSelected (slot);
					}
				} else {
					// try skip
					if (PlayerInfo.sharedInstance.settings.autoSkip) {
						OnPushedSkip ();
					} else if (PlayerInfo.sharedInstance.settings.autoFight) {
						OnPushedSkip ();
					}
				}
			}
		}
		
		/// <summary>
		/// Subscriptions come before checkAutoFightAndSkip, so an automatic selection or skip can
		/// detach them through end. If the order were reversed, the handlers would stay attached
		/// after the node finished. Each instance is null-checked, and missing instances are
		/// skipped.
		/// </summary>
		public override void start()
		{
			base.start();
			
			if (BattleHandler.Instance != null)
			{
				BattleHandler.Instance.OnUnitSelected += OnCasterSelected;
				BattleHandler.Instance.OnUnitDeselected += OnCasterDeselected;
				BattleHandler.Instance.OnItemSelected += OnItemSelected;
				
				BattleHandler.Instance.OnUnitSlotChanged += Instance_OnUnitSlotChanged;
			}
			
			if (BattleController.Instance != null) {
				BattleController.Instance.battlePanel.OnPushedSkip += OnPushedSkip;
				BattleController.Instance.battlePanel.OnPushedAuto += OnPushedAuto;
			}
			
			checkAutoFightAndSkip();
			
		}

		/// <summary>
		/// Sends a "swap" chat message in PVP, carrying the unit ID, its new slot and its relation.
		/// It neither ends the node nor fires an output.
		/// </summary>
		void Instance_OnUnitSlotChanged (BattleSlotBase unit, Slots slot)
		{
			if (BattleController.Instance.battle.mode == BattleMode.PVP) {
				JSONClass d = new JSONClass ();
				d ["op"] = "swap";
				d ["from"] = unit.AsUnit.Unit.UnitID;
				d ["to"] = unit.Slot.ToString ();
				d ["rel"] = unit.Relation.ToString ();
				AppWarpConnection.Instance.SendChat (d.ToString ());
			}

		}
		
		
		/// <summary>
		/// Turning auto on re-runs the auto check while the node is waiting. Turning it off does
		/// nothing.
		/// </summary>
		private void OnPushedAuto(bool autofight)
		{
			if (autofight) {
				checkAutoFightAndSkip ();
			}
		}
		
		/// <summary>
		/// Unsubscribes, sends "sk" in PVP, and then fires OnSkipped.
		/// </summary>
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
		/// Removes every handler that start adds. Each -= is guarded by the same instance checks as
		/// the matching +=.
		/// </summary>
		public override void end ()
		{
			if (BattleHandler.Instance != null)
			{
				BattleHandler.Instance.OnItemSelected -= OnItemSelected;
				BattleHandler.Instance.OnUnitSelected -= OnCasterSelected;
				BattleHandler.Instance.OnUnitDeselected -= OnCasterDeselected;
				BattleHandler.Instance.OnUnitSlotChanged -= Instance_OnUnitSlotChanged;
			}

			if (BattleController.Instance != null) {
				BattleController.Instance.battlePanel.OnPushedSkip -= OnPushedSkip;
				BattleController.Instance.battlePanel.OnPushedAuto -= OnPushedAuto;
			}
			base.end ();
		}

		/// <summary>
		/// An item's skill has no caster. On success, caster is set to null and skill carries the
		/// item.
		/// </summary>
		private void OnItemSelected(InventoryItemInfo item)
		{
			Debug.Log(item.ToString());
			BattleController.Instance.resetUI();

			SkillInfo skill = item.skillInfo;
			// The item is stored on the skill, so later nodes can reach it through
			// skill._userData.
			skill._userData = item;
			
			Dictionary<Saga.Database.Entities.Action, BattleSlots> possibleTargets;
			BattleSlots slots = BattleController.Instance.AllSlots;
			
			BattleSlots possibleTargetsForAnItem = slots.FindPossibleTargetsForAnItem(skill, out possibleTargets);
			// With no valid target, only a warning is logged. The node stays subscribed and keeps
			// waiting for another choice.
			if (possibleTargetsForAnItem.Count > 0)
			{
				// Only slots in the target set change state: living ones become SelectedWithAction
				// and dead ones DeadWithAction. Every other slot keeps its state.
				foreach (BattleSlotBase slot in slots)
				{
					if (possibleTargetsForAnItem.Contains(slot))
					{
						if (slot.Alive)
						{
							slot.setState(BattleSlotStates.SelectedWithAction, new ActionDescriptor(skill, null, slot));
						}
						else
						{
							slot.setState(BattleSlotStates.DeadWithAction, new ActionDescriptor(skill, null, slot));
						}
					}
				}

				end ();
				
				setValue("caster", null);
				setValue("skill", skill);
				if (BattleController.Instance.battle.mode == BattleMode.PVP) {
					JSONClass d = new JSONClass ();
					d ["op"] = "is";
					d ["item"] = item.itemID.ToString ();
					AppWarpConnection.Instance.SendChat (d.ToString ());
				}
				SyncVia("OnSelectedItem");
			}
			else
			{
				Debug.LogWarning("Nothing to select!\n" + skill.mainAction.ToString());
			}
		}
		
		/// <summary>
		/// Accepts only Human casters that can move; only that path ends the node and fires
		/// OnSelectedUnit. For a Bot caster, possible Human targets are marked Selected while the
		/// node keeps waiting. A Human that cannot move logs an error and also leaves the node
		/// waiting.
		/// </summary>
		private void OnCasterSelected(BattleSlotBase caster)
		{
			BattleController.Instance.resetUI();
			
			if (caster.Relation == Relation.Human)
			{
				if (caster.canMove())
				{
					// make the possible targets selectable, others unselectable
					BattleSlots slots = BattleController.Instance.AllSlots;
					BattleSlots possibleTargets = slots.FindPossibleTargets(caster,anyIfNone);
					foreach (BattleSlotBase slot in slots)
					{
						if (possibleTargets.Contains(slot))
						{
							if (slot.Alive)
							{
								if (slot != caster) {
									slot.setState (BattleSlotStates.SelectedWithAction, new ActionDescriptor (caster.ActiveSkill, caster, slot));
								} else {
									// The caster itself gets the action descriptor without a state
									// change. Every other living target is switched to
									// SelectedWithAction.
									slot.Action = new ActionDescriptor (caster.ActiveSkill, caster, slot);
								}
							}
							else
							{
								slot.setState (BattleSlotStates.DeadWithAction, new ActionDescriptor (caster.ActiveSkill, caster, slot));
							}
						} else {
							// Slots outside the target set become Inactive, so only valid targets
							// stay selectable.
							slot.setState(BattleSlotStates.Inactive, null);
						}
					}
					
					// Runs only when the main action's target flags share no bit with Targets.All.
					// Every slot in the resulting set is then marked as an area target.
					if ((caster.ActiveSkill.mainAction.Target & Targets.All) == 0) {
						BattleSlots withActon = slots.WithTarget (caster, caster.ActiveSkill.mainAction,
						                                          caster.ActiveSkill.mainAction.Target, null);
						
						foreach (BattleSlotBase slot in slots) {
							if (withActon.Contains (slot)) {
								slot.setAsAOETarget(true);
							}
						}
					}

					// end runs before the outputs are set and OnSelectedUnit fires, so later
					// clicks no longer reach this node.
					end ();
					
					setValue("caster", caster);
					setValue("skill", caster.ActiveSkill);
					if (BattleController.Instance.battle.mode == BattleMode.PVP) {
						JSONClass d = new JSONClass ();
						d ["op"] = "cs";
						d ["slot"] = caster.Slot.ToString ();
						AppWarpConnection.Instance.SendChat (d.ToString ());
					}
					SyncVia("OnSelectedUnit");
				} else {
					Debug.LogErrorFormat("Caster can't move?! Alive={0} Entity={1} Cooldown={2}",caster.Alive,caster.Entity != null,caster.Cooldown);
				}
			}
			else if (caster.Relation == Relation.Bot)
			{
				// make the player slots among the possible targets selectable
				BattleSlots slots = BattleController.Instance.AllSlots;
				BattleSlots possibleTargets = slots.FindPossibleTargets(caster,anyIfNone);
				foreach (BattleSlotBase slot in slots)
				{
					if (possibleTargets.Contains(slot))
					{
						if (slot.Relation == Relation.Human)
						{
							slot.setState(BattleSlotStates.Selected, null);
						}
					}
				}
				
			}
		}
		
		/// <summary>
		/// Clears the controller's selected slot and UI, and sends "cd" in PVP. It neither ends the
		/// node nor fires an output, so the node keeps waiting for a new choice.
		/// </summary>
		private void OnCasterDeselected(BattleSlotBase caster)
		{
			BattleController.Instance.SelectedSlot = null;
			BattleController.Instance.resetUI();
			
			if (BattleController.Instance.battle.mode == BattleMode.PVP) {
				
				JSONClass d = new JSONClass ();
				d ["op"] = "cd";
				d ["slot"] = caster.Slot.ToString ();
				AppWarpConnection.Instance.SendChat (d.ToString ());
			}

		}

	}

	
}
