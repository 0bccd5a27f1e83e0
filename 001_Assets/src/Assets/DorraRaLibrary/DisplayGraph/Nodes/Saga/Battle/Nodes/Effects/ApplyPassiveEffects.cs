/*
 * Runs one update pass over the passive effects on every living battle slot. Sync snapshots the
 * non-empty slots and their living subset, then sends each living slot through updateEffect.
 * updateEffect applies the passive, relation-matching effects in positive-first order, then
 * refreshes the slot's effects and visual states inside the started and ended callbacks. When
 * EffectList.debug is set, each pass, slot and skipped effect is logged.
 */
using System;
using Saga;
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

namespace flowgraph.nodes.saga.battle.effects
{
	[System.Serializable]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class ApplyPassiveEffects : Node
	{
		public Relation applyTo;
		public bool applyCooldown = true;

		private BattleSlots characters;
		private BattleSlots alive;
		
		private BattleSlots targets;
		private int targetCount;
		
		public ApplyPassiveEffects() : base() 
		{
		}
		
		public void Sync()
		{
			characters = BattleController.Instance.AllSlots.AllNotEmpty();
			alive = characters.Alive();
			
			targets = alive;
			targetCount = targets.Count;
			

			// The debug output is gated by EffectList.debug, so normal runs stay silent.
			if (EffectList.debug){
				UnityEngine.Debug.LogFormat ("-----------------------------------------------------------------------------------------");
				UnityEngine.Debug.LogFormat ("APPLYING PASSIVE EFFECTS FOR {0}", targets.ToString ());
			}
			for (int i = 0; i < targetCount; i++) {
				updateEffect (targets [i]);
			}
			SyncVia ("Sync"); 
		}

		private bool checkRelation(Relation relation){
			if (relation == applyTo) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same mapping as in the active-effects node: All passes everything, same relations give
		/// Human, and differing relations give Bot.
		/// </summary>
		private bool checkRelation(Effect effect) {

			if(applyTo == Relation.All){
				return true;
			}

			if (effect.slot.Relation == Relation.Human) {
				if (effect.action.Relation == Relation.Human) {
					return checkRelation (Relation.Human);
				} else {
					return checkRelation (Relation.Bot);
				}
			} else {
				if (effect.action.Relation == Relation.Human) {
					return checkRelation (Relation.Bot);
				} else {
					return checkRelation (Relation.Human);
				}
			}

		}
		
		/// <summary>
		/// Skips slots with no effects, so they fire neither the started nor the ended callback.
		/// </summary>
		private void updateEffect(BattleSlotBase slot)
		{
			if (slot.effects.Count > 0) 
			{
				if(EffectList.debug) UnityEngine.Debug.LogFormat ("APPLYING PASSIVE EFFECTS FOR {0}", slot.Title);
				BattleHandler.Instance.callEffectUpdateStarted(slot);
				EffectList withPositiveFirst = slot.effects.positiveFirst();
				
				foreach (Effect effect in withPositiveFirst)
				{
					if(EffectList.debug) UnityEngine.Debug.LogFormat ("EFFECT: {0}", LocalLang.findTextWithStringId (effect.action.getTitleId()));
					// This is the reverse of the active-effects filter: only passive actions are
					// updated here.
					if (effect.action.IsPassive) {
						if (checkRelation (effect)) {
							slot.effects.updateSingleEffect (effect, slot, characters, applyCooldown, true, false, null);
						}else{
							if(EffectList.debug) UnityEngine.Debug.LogFormat ("SKIP: RELATION {0}", LocalLang.findTextWithStringId (effect.action.getTitleId()));
						}
					}else{
						if(EffectList.debug) UnityEngine.Debug.LogFormat ("SKIP: NOT PASSIVE {0}", LocalLang.findTextWithStringId (effect.action.getTitleId()));
					}
				}
				
				slot.updateEffects();
				// Visual states are refreshed after updateEffects, so they reflect the totals from
				// this pass.
				slot.updateVisualStates();
				
				BattleHandler.Instance.callEffectUpdateEnded(slot);
			}
		}

		public override string Title {
			get {
				return title + ":" + applyTo.ToString ();
			}
		}

	}
}
