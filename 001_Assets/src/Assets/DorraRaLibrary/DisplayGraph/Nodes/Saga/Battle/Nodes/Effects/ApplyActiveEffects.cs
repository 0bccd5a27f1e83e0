/*
 * Runs one update pass over the effects on every living battle slot, limited to effects that are
 * not passive. Sync first snapshots the non-empty slots and their living subset into fields. It
 * then walks each living slot through updateEffect, which applies the matching effects in
 * positive-first order and brackets the work with the effect-update started and ended callbacks.
 * The applyTo setting filters each effect through checkRelation. The other four node classes in
 * this file only pass Sync through.
 */
using System;
using Saga;
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

namespace flowgraph.nodes.saga.battle.effects {
	[System.Serializable]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class ApplyActiveEffects : Node
	{

		/// <summary>
		/// Relation.All applies every effect. Human or Bot keep only the effects whose
		/// checkRelation(Effect) result maps to that value.
		/// </summary>
		public Relation applyTo;
		public bool applyCooldown = true;

		/// <summary>
		/// Rebuilt on every Sync, so state from an earlier pass is never reused. The full non-empty
		/// list, dead slots included, is what each effect update receives as its characters.
		/// </summary>
		private BattleSlots characters;
		private BattleSlots alive;

		private BattleSlots targets;
		private int targetCount;

		public ApplyActiveEffects() : base() 
		{
		}
		
		public void Sync()
		{
			characters = BattleController.Instance.AllSlots.AllNotEmpty();
			alive = characters.Alive();

			targets = alive;
			// alive and targets hold the same list. The bound is taken once before the loop.
			targetCount = targets.Count;

			GameConsole.LogFormat ("APPLYING ACTIVE EFFECTS FOR {0}", targets.ToString ());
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
		/// Returns true for All. Otherwise, a slot and action with the same relation map to Human,
		/// and differing relations map to Bot. Example: a Bot slot holding an effect whose action
		/// is Human passes only when applyTo is Bot.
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
		
		private void updateEffect(BattleSlotBase slot)
		{
			// Slots with no effects are skipped entirely, so they get no started or ended
			// callback.
			if (slot.effects.Count > 0) 
			{
				BattleHandler.Instance.callEffectUpdateStarted(slot);
				// Effects are iterated from this reordered list, so positive effects are applied
				// before the rest.
				EffectList withPositiveFirst = slot.effects.positiveFirst();
				
				foreach (Effect effect in withPositiveFirst)
				{
					if (!effect.action.IsPassive) {
						if (checkRelation (effect)) {
							// Passes the node's applyCooldown flag along. The three trailing
							// arguments are fixed for every active-effect update.
							slot.effects.updateSingleEffect (effect, slot, characters, applyCooldown, true, false, null);
						}
					}
				}
				
				// Runs once per slot, after all its single-effect updates, and before the ended
				// callback.
				slot.updateEffects();
				
				BattleHandler.Instance.callEffectUpdateEnded(slot);
			}
		}

		/// <summary>
		/// Shows the relation filter next to the node title, for example a title followed by
		/// ":All".
		/// </summary>
		public override string Title {
			get {
				return title + ":" + applyTo.ToString ();
			}
		}

	}

	/// <summary>
	/// Passes control straight through to Sync; the same holds for the three node classes below.
	/// </summary>
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class ApplyActiveEffectsOnMonsters : Node
	{

		public ApplyActiveEffectsOnMonsters() : base() 
		{
		}
		
		public void Sync()
		{
			SyncVia("Sync");
		}
		
	}
	
	[System.Serializable]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class ApplyActiveEffectsOnUnits : Node
	{
		public ApplyActiveEffectsOnUnits() : base() 
		{
		}
		
		public void Sync()
		{
			SyncVia("Sync");
		}
		
	}
	
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class ApplyBuffs : Node
	{
		public ApplyBuffs() : base() 
		{
		}
		
		public void Sync()
		{
			SyncVia("Sync");
		}
	}
	
	[System.Serializable]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class ApplyDebuffs : Node
	{
		public ApplyDebuffs() : base() 
		{
		}
		
		public void Sync()
		{
			SyncVia("Sync");
		}
		
		}
}
