/*
 * Flowgraph node that mirrors the opponent's caster and item choices in a PvP battle, driven by
 * chat messages instead of local input. Sync calls start, which subscribes to chat. Each message
 * from a known player other than the one getCurrentPlayerData returns is parsed as JSON and
 * dispatched on its op field. The sender speaks of its own side, so slot lookups use this client's
 * Enemy slots and swap relations are flipped. Choosing a caster or item, or skipping, calls end to
 * drop the chat subscription before firing OnSelected or OnSkipped.
 */
using System;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle {
	[FlowgraphOutput("caster", AnchorType.Other)]
	[FlowgraphOutput("OnSkipped", AnchorType.Event)]
	[FlowgraphOutput("OnSelected", AnchorType.Event)]
	[FlowgraphOutput("skill", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class PvPSelectCaster : Node {
		public bool anyIfNone = true;

	    public void Sync()
	    {
	        start();
	    }

	    public override void start()
	    {
	        base.start();

	        AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
	    }

        /// <summary>
        /// Turns a slot name into Slots. A name that fails to parse yields default(Slots) instead
        /// of throwing.
        /// </summary>
        Slots getSlotWithName(string aname)
        {
            Slots slot = default(Slots);

            try {
                slot = (Slots)Enum.Parse(typeof(Slots), aname);
            } catch {
            }

            return slot;
        }

        /// <summary>
        /// Works like getSlotWithName but for Relation: a name that fails to parse gives
        /// default(Relation).
        /// </summary>
        Relation getRelationWithName(string aname)
        {
            Relation r = default(Relation);

            try {
                r = (Relation)Enum.Parse(typeof(Relation), aname);
            } catch {
            }

            return r;
        }

        void Instance_OnChatReceiver(string message, string sender)
        {
            Debug.LogFormat("[PVP SELECT CASTER] On Chat Received {0}", message);

            // A sender with no player data in the battle is logged and ignored, as are messages
            // from the player that getCurrentPlayerData returns.
            PlayerData player = BattleController.Instance.battle.getDataForUserName(sender);

            if (player != null) {
                PlayerData skipPlayer = BattleController.Instance.battle.getCurrentPlayerData();

                if (player.userName != skipPlayer.userName) {
                    JSONClass userData = JSON.Parse(message) as JSONClass;

                    string op = userData["op"].Value;
                    Debug.LogFormat("OP + '{0}'", op);

                    if (op == "cs") {
                        // For "cs" the opponent has picked its caster. The slot name is looked up
                        // among this side's Enemy slots and passed to OnCasterSelected.
                        Slots slot = getSlotWithName(userData["slot"].Value.ToString());

                        BattleSlotBase unit = BattleController.Instance.AllSlots
                            .WithRelation(Relation.Enemy)
                            .AtSlot(slot);

                        OnCasterSelected(unit);
                    }
                    else if(op == "cd") {
                        // For "cd" the enemy unit at the named slot is deselected.
                        Slots slot = getSlotWithName(userData["slot"].Value.ToString());

                        BattleSlotBase unit = BattleController.Instance.AllSlots
                            .WithRelation(Relation.Enemy)
                            .AtSlot(slot);

						OnCasterDeselected(unit);
                    }
					else if (op == "is") {
						// For "is" the item ID is matched against the enemy's items, and the match
						// goes to OnItemSelected.
						string itemId = userData["item"].Value.ToString();
						InventoryItemInfo item = BattleController.Instance.battle.EnemyItems
							.Find(x => x.itemID == itemId);

						OnItemSelected(item);
					}
					else if (op == "sk") {
						OnPushedSkip();
					}
					else if (op == "swap") {
						// The swap relation comes from the sender's view and is flipped: "Hero"
						// becomes Enemy here, and any other parsed value becomes Hero. The living
						// unit with that ID then moves to the named slot. A missing unit or an
						// empty ID is only logged.
						string unitId = userData["from"].Value.ToString();

						if (!string.IsNullOrEmpty(unitId)) {
                            Relation rel = getRelationWithName(userData["rel"].Value.ToString());

							if (rel == Relation.Hero) rel = Relation.Enemy;
							else rel = Relation.Hero;

							var unit = BattleController.Instance.AllSlots
								.Alive()
								.WithRelation(rel)
								.Find(x => x.AsUnit.Unit.UnitID == unitId);

							if (unit) {
								Slots slotTo = getSlotWithName(userData["to"].Value.ToString());
								unit.AsUnit.swapWithSlot(slotTo);
								Debug.LogFormat("[PVPSELECTCASTER] RECEIVED SWAP {0} RELATION {1} to {2}", unitId, rel, slotTo);
							}
							else {
								Debug.LogErrorFormat("[PVPSELECTCASTER] OP NO UNIT WITH UNIT ID {0} RELATION {1}", unitId, rel);
							}
						}
						else {
							Debug.LogErrorFormat("[PVPSELECTCASTER] OP SWAP HAS NO UNIT ID");
						}
					}
                }
                else {
                    Debug.LogFormat("Skipping user {0}", sender);
                }
            }
            else {
                Debug.LogErrorFormat("No data for player {0}", sender);
            }
        }
        
        public override void end()
        {
            AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;

            base.end();
        }

		/// <summary>
		/// Applies the same decision as the local caster node. A found hero caster is selected
		/// under auto-fight, and with no caster either setting leads to a skip.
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

		void OnPushedAuto(bool autofight)
		{
			if (autofight) {
				checkAutoFightAndSkip();
			}
		}

		/// <summary>
		/// Drops the chat subscription before firing OnSkipped; unlike the local node, no chat
		/// message is sent.
		/// </summary>
		void OnPushedSkip()
		{
			end();
			SyncVia("OnSkipped");
		}

	    /// <summary>
	    /// Marks the item's reachable slots in the same way as the local node, but sends no chat
	    /// message.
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

	            setValue("caster", null);
	            setValue("skill", skill);

	            SyncVia("OnSelected");
	        }
	        else {
	            Debug.LogWarning("Nothing to select!\n" + skill.mainAction.ToString());
	        }
	    }

	    void OnCasterSelected(BattleSlotBase caster)
	    {
			Debug.Log("On caster selected! " + caster.Title);

            // The controller records the selection before the UI is reset.
            BattleController.Instance.SelectCaster(caster);
            BattleController.Instance.resetUI();

			// Only an Enemy caster, the opponent's unit, completes the choice. For any other
			// relation only the controller selection and the UI change, and the node keeps
			// waiting.
			if (caster.Relation == Relation.Enemy) {
	            BattleSlots allSlots = BattleController.Instance.AllSlots;
	            BattleSlots casterSlots = allSlots.FindPossibleTargets(caster, anyIfNone);

				foreach (var slot in allSlots) {
					if (casterSlots.Contains(slot)) {
						if (slot.Alive) {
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

				// Uses the same AOE rule as the local node: skills that target the caster's party
				// get no AOE flags.
				if (!caster.ActiveSkill.mainAction.Target.IsSet(EntityTargets.CasterParty)) {
	                BattleSlots aoeSlots = allSlots.WithTarget(caster, caster.ActiveSkill.mainAction, caster.ActiveSkill.mainAction.Target, null);

					foreach (var slot in allSlots) {
	                    if (aoeSlots.Contains(slot)) {
	                        slot.setAsAOETarget(true);
	                    }
					}
				}

				// end precedes the outputs and OnSelected, so no further chat reaches this node.
				end();

				setValue("caster", caster);
				setValue("skill", caster.ActiveSkill);

				SyncVia("OnSelected");
			}
	    }

		/// <summary>
		/// Deselecting leaves the node subscribed, so the opponent can pick another caster.
		/// </summary>
		void OnCasterDeselected(BattleSlotBase caster)
		{
			BattleController.Instance.DeselectCaster(caster);
			Debug.Log("On caster deselected! " + caster.Title);

			BattleController.Instance.SelectedSlot = null;
			BattleController.Instance.resetUI();
		}
	}
}
