/*
 * Flowgraph node that, on Sync, clears the local effects on every occupied, living battle slot
 * that matches the configured relation. It then notifies the battle handler and continues through
 * its Sync output.
 */
using System;
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ResetLocalEffects : Node
	{
		public Relation relation;

		public void Sync()
		{
			if (EffectList.debug) {
				Debug.LogFormat("-----------------------------------------------------------------------------------------");
				Debug.LogFormat("RESETING EFFECTS - PASSIVE");
			}

			var slots = BattleController.Instance.AllSlots
                .AllNotEmpty()
				.Alive()
                .WithRelation(relation);

			foreach (var slot in slots) {
				slot.resetLocalEffects();
			}

			// Called only after every matching slot has been reset, so handler listeners run after
			// the reset.
			BattleHandler.Instance.callLocalEffectsReset();

			SyncVia("Sync");
		}
	}
}
