/*
 * Flowgraph node that waits for the local player to pick the acting unit or an inventory item
 * during a battle turn, or to skip the turn. Sync calls start, which hooks battle handler and
 * battle panel events and may pick or skip at once under the auto-fight or auto-skip settings.
 * Selecting a hero or using an item marks the valid target slots, unhooks the events through end,
 * stores the caster and skill outputs and fires OnSelected. Skipping unhooks the events and fires
 * OnSkipped. In PvP mode each choice is also sent as a JSON chat message with an op field, so the
 * opponent's client can mirror it.
 */
using System;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle {
	[FlowgraphOutput("OnSkipped", AnchorType.Event)]
	[FlowgraphOutput("OnSelected", AnchorType.Event)]
	[FlowgraphOutput("skill", AnchorType.Other)]
	[FlowgraphOutput("caster", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class SelectCaster : Node {
		/// <summary>
		/// Forwarded unchanged to FindCaster and FindPossibleTargets; defaults to true.
		/// </summary>
		public bool anyIfNone = true;

	    public void Sync()
	    {
	        start();
	    }

		/// <summary>
		/// Acts only when auto-fight or auto-skip is on. A found hero caster is selected only under
		/// auto-fight, so with auto-skip alone a found caster leaves the node waiting. When no
		/// caster is found, either setting leads to OnPushedSkip; for example, auto-fight on with
		/// no hero able to act skips the turn.
		/// </summary>
		void checkAutoFightAndSkip()
		{
			if (PlayerInfo.sharedInstance.settings.autoFight || PlayerInfo.sharedInstance.settings.autoSkip) {
				BattleSlotBase c = BattleController.Instance.AllSlots.FindCaster(Relation.Hero, anyIfNone);

				if (c) {
					if (PlayerInfo.sharedInstance.settings.autoFight) {
						OnCasterSelected(c);
					}
				}
				else if (PlayerInfo.sharedInstance.settings.autoSkip) {
					OnPushedSkip();
				}
				else if (PlayerInfo.sharedInstance.settings.autoFight) {
					OnPushedSkip();
				}
			}
		}

	    /// <summary>
	    /// Each start adds one set of handlers and end removes them, so start and end must stay
	    /// paired.
	    /// </summary>
	    public override void start()
	    {
	        base.start();

			if (BattleHandler.Instance != null) {
				BattleHandler.Instance.OnUnitSelected += OnCasterSelected;
				BattleHandler.Instance.OnUnitDeselected += OnCasterDeselected;
				BattleHandler.Instance.OnItemSelected += OnItemSelected;
				BattleHandler.Instance.OnUnitSlotChanged += Instance_OnUnitSlotChanged;
			}

			if (BattleController.Instance != null) {
				BattleController.Instance.battlePanel.OnPushedSkip += OnPushedSkip;
				BattleController.Instance.battlePanel.OnPushedAuto += OnPushedAuto;
			}

			// Runs after the handlers are hooked, because an automatic selection or skip calls
			// end, which unhooks them again.
			checkAutoFightAndSkip();
	    }

		/// <summary>
		/// Reports a swap only in PvP, sending the unit's ID, its current Slot name (not the slot
		/// argument) and its relation.
		/// </summary>
		void Instance_OnUnitSlotChanged(BattleSlotBase unit, Slots slot)
		{
			if (BattleController.Instance.battle.mode == BattleMode.PvP) {
				JSONClass userData = new JSONClass();
				userData["op"] = "swap";
				userData["from"] = unit.AsUnit.Unit.UnitID;
				userData["to"] = unit.Slot.ToString();
				userData["rel"] = unit.Relation.ToString();

				AppWarpConnection.Instance.SendChat(userData.ToString());
			}

		}

		void OnPushedAuto(bool autofight)
		{
			if (autofight) {
				checkAutoFightAndSkip();
			}
		}

		/// <summary>
		/// end runs before SyncVia, so no battle events reach this node while the OnSkipped branch
		/// runs. In PvP the opponent is told of the skip with op "sk".
		/// </summary>
		void OnPushedSkip()
		{
			end();

			if (BattleController.Instance.battle.mode == BattleMode.PvP) {
				JSONClass userData = new JSONClass();
				userData["op"] = "sk";
				AppWarpConnection.Instance.SendChat(userData.ToString());
			}

			SyncVia("OnSkipped");
		}

		public override void end()
		{
			if (BattleHandler.Instance != null) {
				BattleHandler.Instance.OnItemSelected -= OnItemSelected;
				BattleHandler.Instance.OnUnitSelected -= OnCasterSelected;
				BattleHandler.Instance.OnUnitDeselected -= OnCasterDeselected;
				BattleHandler.Instance.OnUnitSlotChanged -= Instance_OnUnitSlotChanged;
			}

			if (BattleController.Instance != null) {
				BattleController.Instance.battlePanel.OnPushedSkip -= OnPushedSkip;
				BattleController.Instance.battlePanel.OnPushedAuto -= OnPushedAuto;
			}

	        base.end();
	    }

	    /// <summary>
	    /// For an item, the skill gets the item as its user data. Each slot the skill can target is
	    /// marked SelectedWithAction if alive or DeadWithAction if dead, with an action that has no
	    /// caster.
	    /// </summary>
	    void OnItemSelected(InventoryItemInfo item)
	    {
	        Debug.Log(item.ToString());

	        BattleController.Instance.resetUI();

	        SkillInfo skill = item.skillInfo;

	        skill._userData = item;

	        Dictionary<Saga.Database.Entities.Action, BattleSlots> maps = null;
	        BattleSlots itemSlots = BattleController.Instance.AllSlots;
	        BattleSlots skillSlots = itemSlots.FindPossibleTargetsForAnItem(skill, out maps);

	        // With no valid target the node only logs a warning and stays subscribed, so the
	        // player can choose again.
	        if (skillSlots.Count > 0) {
	            foreach (var slot in itemSlots) {
	                if (skillSlots.Contains(slot)) {
	                    if (slot.Alive) {
	                        slot.setState(BattleSlotStates.SelectedWithAction, new ActionDescriptor(skill, null, slot));
	                    }
	                    else {
	                        slot.setState(BattleSlotStates.DeadWithAction, new ActionDescriptor(skill, null, slot));
	                    }
	                }
	            }

	            end();

	            // An item selection has no casting unit, so the caster output is null.
	            setValue("caster", null);
	            setValue("skill", skill);

				if (BattleController.Instance.battle.mode == BattleMode.PvP) {
					JSONClass userData = new JSONClass();
					userData["op"] = "is";
					userData["item"] = item.itemID.ToString();
					AppWarpConnection.Instance.SendChat(userData.ToString());
				}

	            SyncVia("OnSelected");
	        }
	        else {
	            Debug.LogWarning("Nothing to select!\n" + skill.mainAction.ToString());
	        }
	    }

	    /// <summary>
	    /// Selecting a hero completes the choice. Selecting an enemy only marks the heroes it could
	    /// target as Selected and leaves the node waiting.
	    /// </summary>
	    void OnCasterSelected(BattleSlotBase caster)
	    {
			BattleController.Instance.resetUI();

			if (caster.Relation == Relation.Hero) {
				// A hero that cannot move is logged as an error, and nothing is output.
				if (caster.canMove()) {
		            BattleSlots allSlots = BattleController.Instance.AllSlots;
		            BattleSlots casterSlots = allSlots.FindPossibleTargets(caster, anyIfNone);

					foreach (var slot in allSlots) {
						if (casterSlots.Contains(slot)) {
							if (slot.Alive) {
								// The caster keeps its state and only gets the action attached,
								// while other reachable living slots are shown as selected with
								// that action.
								if (slot != caster) {
									slot.setState(BattleSlotStates.SelectedWithAction, new ActionDescriptor(caster.ActiveSkill, caster, slot));
								}
								else {
									slot.Action = new ActionDescriptor(caster.ActiveSkill, caster, slot);
								}
							}
							else {
								slot.setState(BattleSlotStates.DeadWithAction, new ActionDescriptor(caster.ActiveSkill, caster, slot));
							}
						}
					}

					// AOE marking is skipped when the main action's target includes the caster's
					// party. Otherwise every slot that WithTarget returns is flagged as an AOE
					// target.
					if (!caster.ActiveSkill.mainAction.Target.IsSet(EntityTargets.CasterParty)) {
		                BattleSlots aoeSlots = allSlots.WithTarget(caster, caster.ActiveSkill.mainAction, caster.ActiveSkill.mainAction.Target, null);

						foreach (var slot in allSlots) {
		                    if (aoeSlots.Contains(slot)) {
		                        slot.setAsAOETarget(true);
		                    }
						}
					}

					// Handlers are unhooked before the outputs are set and OnSelected fires, the
					// same order as the item path.
					end();

					setValue("caster", caster);
					setValue("skill", caster.ActiveSkill);

					if (BattleController.Instance.battle.mode == BattleMode.PvP) {

						JSONClass userData = new JSONClass();
						userData["op"] = "cs";
						userData["slot"] = caster.Slot.ToString();
						AppWarpConnection.Instance.SendChat(userData.ToString());
					}

					SyncVia("OnSelected");
				}
				else {
					Debug.LogErrorFormat("Caster can't move?! Alive={0} Entity={1} Cooldown={2}", caster.Alive, caster.Entity != null, caster.Cooldown);
				}
			}
			else if (caster.Relation == Relation.Enemy) {
	            BattleSlots allSlots = BattleController.Instance.AllSlots;
	            BattleSlots casterSlots = allSlots.FindPossibleTargets(caster, anyIfNone);

				foreach (var slot in allSlots) {
					if (casterSlots.Contains(slot)) {
						if (slot.Relation == Relation.Hero) {
							slot.setState(BattleSlotStates.Selected, null);
						}
					}
				}
			}
	    }

		/// <summary>
		/// Clears the selected slot and the UI but does not end the node, so it keeps waiting for
		/// another choice. In PvP the opponent receives op "cd" with the slot name.
		/// </summary>
		void OnCasterDeselected(BattleSlotBase caster)
		{
			BattleController.Instance.SelectedSlot = null;
			BattleController.Instance.resetUI();

			if (BattleController.Instance.battle.mode == BattleMode.PvP) {
				JSONClass userData = new JSONClass();
				userData["op"] = "cd";
				userData["slot"] = caster.Slot.ToString();
				AppWarpConnection.Instance.SendChat(userData.ToString());
			}
		}
	}
}
