/*
 * Flowgraph node that waits for the PvP opponent's target choice for the caster given on its Unit
 * input. start reads that input and subscribes to chat. Messages from known players other than the
 * current one are dispatched by op: "ts" picks a target, "cd" deselects the stored caster, and
 * "sk" skips. Each outcome calls end to drop the subscription before firing OnSelected,
 * OnDeselected or OnSkipped.
 */
using System;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using SimpleJSON;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphOutput("target", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphInput("Unit", AnchorType.Other)]
	[FlowgraphOutput("caster", AnchorType.Other)]
	[FlowgraphOutput("OnSkipped", AnchorType.Event)]
	[FlowgraphOutput("OnSelected", AnchorType.Event)]
	[FlowgraphOutput("OnDeselected", AnchorType.Event)]
	public class PvPSelectTarget : Node
	{
		[HideInInspector]
		public BattleSlotBase caster;

		public bool anyIfNone = true;

		public void Sync()
		{
			start();
		}

		Slots getSlotWithName(string aname)
		{
			Slots slot = default(Slots);

			try {
				slot = (Slots)Enum.Parse(typeof(Slots), aname);
			}
			catch {
			}

			return slot;
		}

		Relation getRelationWithName(string aname)
		{
			Relation r = default(Relation);

			try {
				r = (Relation)Enum.Parse(typeof(Relation), aname);
			}
			catch {
			}

			return r;
		}

		public override void start()
		{
			base.start();

			// Read once per start. A value that is not a BattleSlotBase leaves caster null.
			caster = getInputValue("Unit", null) as BattleSlotBase;

			AppWarpConnection.Instance.OnChatReceiver += Instance_OnChatReceiver;
		}

		void Instance_OnChatReceiver(string message, string sender)
		{
			Debug.LogFormat("[PVP SELECT TARGET] On Chat Received {0}", message);

			PlayerData player = BattleController.Instance.battle.getDataForUserName(sender);

			if (player != null) {
				PlayerData skipPlayer = BattleController.Instance.battle.getCurrentPlayerData();

				if (player.userName != skipPlayer.userName) {
					JSONClass userData = JSON.Parse(message) as JSONClass;

					string op = userData["op"].Value;
					Debug.LogFormat("OP + '{0}'", op);

					// Deselects the caster stored at start, not a slot named in the message.
					if (op == "cd") {
						OnUnitDeselected(caster);
					}
					else if (op == "ts") {
						// The sender's relation is flipped to this side's view. For example, a
						// target on the sender's Hero side is looked up among the Enemy slots
						// here.
						Slots slot = getSlotWithName(userData["slot"].Value.ToString());
						Relation relation = getRelationWithName(userData["relation"].Value.ToString());

						if (relation == Relation.Hero) relation = Relation.Enemy;
						else relation = Relation.Hero;

						var target = BattleController.Instance.AllSlots
							.WithRelation(relation)
							.AtSlot(slot);

						OnTargetSelected(caster, target);
					}
					else if (op == "sk") {
						OnPushedSkip();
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

		void OnItemDeselected(InventoryItemInfo item)
		{
			GameConsole.Log("Item deselected: " + item.Title);

			end();

			SyncVia("OnDeselected");
		}

		void OnPushedSkip()
		{
			end();
			SyncVia("OnSkipped");
		}

		void OnUnitDeselected(BattleSlotBase unit)
		{
			Debug.Log("Unit deselected: " + unit.Title);

            BattleController.Instance.DeselectCaster(unit);

			end();

			SyncVia("OnDeselected");
		}

		/// <summary>
		/// SelectTarget and end run before the caster and target outputs are set and OnSelected
		/// fires.
		/// </summary>
		void OnTargetSelected(BattleSlotBase caster, BattleSlotBase target)
		{
			Debug.Log("Target selected: " + target.Title);

			BattleController.Instance.SelectTarget(target);

			end();

			setValue("caster", caster);
			setValue("target", target);

			SyncVia("OnSelected");
		}

		public override void end()
		{
			AppWarpConnection.Instance.OnChatReceiver -= Instance_OnChatReceiver;

			base.end();
		}
	}
}
