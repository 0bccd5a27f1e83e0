/*
 * Runs a skill in battle as a flowgraph node and reports its progress through event outputs. On
 * start it reads the skill, caster and target inputs and subscribes to BattleHandler events, which
 * it forwards as outputs until OnSkillPerformed fires and end unsubscribes. With a caster, the
 * caster slot performs the skill itself. Without one, the skill is applied as an item use in timed
 * steps that update drives: the main action first, then the remaining actions after the main
 * action's duration, and finally the node raises the skill-performed event itself.
 */
using System;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using Saga;
using System.Collections.Generic;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("skill", AnchorType.Other)]
	[FlowgraphInput("caster", AnchorType.Other)]
	[FlowgraphInput("target", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnSkillPerformed", AnchorType.Event)]
	[FlowgraphOutput("OnPrePerformMainStarted", AnchorType.Event)]
	[FlowgraphOutput("OnPerformAOEStarted", AnchorType.Event)]
	[FlowgraphOutput("OnPerformMainStarted", AnchorType.Event)]
	public class PerformSkill : Node 
	{
		private SkillInfo skill;
		private BattleSlotBase caster;
		private BattleSlotBase target;

		/// <summary>
		/// These fields hold the item-path state between frames, because update applies the later
		/// steps after start has returned.
		/// </summary>
		private BattleSlotBase _savedMainTarget;
		private SkillInfo _savedSkill;
		private Dictionary<Saga.Database.Entities.Action , BattleSlots> _savedActions;

		/// <summary>
		/// _timerTotal is the wait before the next item step and _timerActual is the time counted
		/// toward it; update compares the two.
		/// </summary>
		private float _timerTotal;
		private float _timerActual;
		private PerfomItemState _state;

		private bool _isPerformingItemSkill = false;
		/// <summary>
		/// Each value names the item step that update will run next once the timer elapses.
		/// </summary>
		private enum PerfomItemState
		{
			None,
			OnPerformItemAOEStarted,
			OnPerformItemSkillEnded,
		}
		/// <summary>
		/// This flag is passed to FindAffectedTargets, which decides its effect.
		/// </summary>
		public bool anyIfNone = true;

		public PerformSkill ()
		{
			
		}

		/// <summary>
		/// The Sync anchor re-enters start, which subscribes the handlers again.
		/// </summary>
		public void Sync()
		{
			start ();
		}

		public override void start ()
		{
			base.start ();
			_isPerformingItemSkill = false;
			caster = getInputValue ("caster", null) as BattleSlotBase;
			target = getInputValue ("target", null) as BattleSlotBase;
			skill = getInputValue ("skill", null) as SkillInfo;

			// The handlers are subscribed before the skill runs, so events raised during
			// performSkill or the item path reach this node.
			BattleHandler.Instance.OnSkillPerformed += OnSkillPerformed;
			BattleHandler.Instance.OnSkillPerformStarted += OnSkillPerformStarted;
			BattleHandler.Instance.OnMainActionStarted += OnMainActionStarted;

			GameConsole.Log ("PERFORM SKILL:");
			// If no caster is wired in, control goes to the item path, where every action is
			// applied with a null caster.
			if (caster) {
				BattleSlots targets = BattleController.Instance.AllSlots.FindAffectedTargets (caster, target , anyIfNone);
				GameConsole.LogFormat ("POSSIBLE TARGETS: [{0}]", targets.ToString ());
				caster.performSkill (skill, targets, target);
			} else {
				Dictionary<Saga.Database.Entities.Action , BattleSlots> actions = null;
				// FindAffectedTargetsForAnItem fills actions with a target set for each action.
				// performItemSkill reads the main action's entry from it.
				var targets = BattleController.Instance.AllSlots.FindAffectedTargetsForAnItem (skill, target, out actions);
				if ( performItemSkill(skill, targets , target, actions ))
				{
					return;
				}
			}
		}

		/// <summary>
		/// Returns true when the skill has a main action and the first step was applied. Otherwise
		/// it schedules only the end step and returns false.
		/// </summary>
		private bool performItemSkill(SkillInfo skillInfo, BattleSlots targets , BattleSlotBase selected , Dictionary<Saga.Database.Entities.Action , BattleSlots> actions)
		{
			_savedMainTarget = selected;
			_savedSkill = skillInfo;
			_savedActions = actions;
			_isPerformingItemSkill = true;

			_state = PerfomItemState.None;
			// The short default wait lets the next step run on an early update even if no duration
			// is returned.
			_timerTotal = 0.01f;

			// The selected item's name, description and icon overwrite the skill's, so the
			// persistent effects set below show the item.
			if ( BattleController.Instance.SelectedItem != null )
			{
				skillInfo.Name = BattleController.Instance.SelectedItem.name;
				skillInfo.Description = BattleController.Instance.SelectedItem.description;
				skillInfo.Icon = BattleController.Instance.SelectedItem.icon;
			}

			var mainAction = _savedSkill.mainAction;
			if ( mainAction != null )
			{
				mainAction.importActionDerivedData ( skillInfo );
				// These events are raised with a null caster. They reach this node's own handlers,
				// which fire the pre-main and main outputs at once.
				BattleHandler.Instance.callSkillPerformStarted(null , _savedMainTarget , _savedSkill);
				BattleHandler.Instance.callMainActionStarted(null , _savedMainTarget , _savedSkill , mainAction );

				if ( BattleController.Instance)
				{
					BattleController.Instance.SpawnTrail (_savedMainTarget , _savedSkill.mainAction.trail, selected.center.position , 0f);
				}

				var targets1 = _savedActions[mainAction];
				
				var applyActionInfo = new ApplyActionInfo();
				applyActionInfo.action = mainAction;
				applyActionInfo.caster = null;
				applyActionInfo.targets = targets1;
				applyActionInfo.isMainAction = false;
				applyActionInfo.applyConditions = false;
				applyActionInfo.casterLevel = BattleController.Instance.battle.PlayerLevel;
				applyActionInfo.characters = BattleController.Instance.AllSlots;
				applyActionInfo.previous = new BattleSlots();
				applyActionInfo.skill = skillInfo;

				// The duration returned for the main action becomes the wait before the other
				// actions are applied.
				_timerTotal = BattleSlotBase.applyActionForTargets (applyActionInfo);
				if ( applyActionInfo.effects != null )
				{
					foreach (var eff in applyActionInfo.effects )
					{
						if ( eff.action.AsPersistentAction != null )
						{
							// Persistent effects of the main action take the item's icon, title
							// and description.
							eff.action.AsPersistentAction.PersistentIcon = skillInfo.Icon;
							eff.action.AsPersistentAction.PersistentTitleId = skillInfo.Name;
							eff.action.AsPersistentAction.PersistentDescriptionId = skillInfo.Description;
						}
					}
				}
				// update, not start, moves the item path on: once _timerTotal has passed,
				// OnPerformItemAOEStarted runs.
				_state = PerfomItemState.OnPerformItemAOEStarted;
				_timerActual = 0f;
				return true;
			}
			else
			{
				_state = PerfomItemState.OnPerformItemSkillEnded;
				_timerActual = 0f;
				return false;
			}


		}
	



		/// <summary>
		/// Applies each saved action except the main one. The wait before the end step is the
		/// longest returned duration, but at least 0.01; for example, durations of 0.5 and 1.2 give
		/// a wait of 1.2.
		/// </summary>
		private void OnPerformItemAOEStarted()
		{
			_timerTotal = 0.01f;
			var mainAction = _savedSkill.mainAction;


			foreach (var act in _savedActions.Keys)
			{
				if ( act != mainAction)
				{
					act.importActionDerivedData(_savedSkill);
					var slots = _savedActions[act];
					
					var applyActionInfo = new ApplyActionInfo();
					applyActionInfo.action = act;
					applyActionInfo.caster = null;
					applyActionInfo.targets = slots;
					applyActionInfo.isMainAction = false;
					applyActionInfo.applyConditions = false;
					applyActionInfo.casterLevel = BattleController.Instance.battle.PlayerLevel;
					applyActionInfo.characters = BattleController.Instance.AllSlots;
					applyActionInfo.previous = new BattleSlots();
					applyActionInfo.skill = _savedSkill;
					_timerTotal = Mathf.Max(BattleSlotBase.applyActionForTargets (applyActionInfo) , _timerTotal);
					if ( applyActionInfo.effects != null )
					{
						foreach (var eff in applyActionInfo.effects )
						{
							if ( eff.action.AsPersistentAction != null )
							{
								// Unlike the main action's effects, these keep their own action's
								// icon and texts.
								eff.action.AsPersistentAction.PersistentIcon = eff.action.getBigIcon();
								eff.action.AsPersistentAction.PersistentTitleId = eff.action.getTitleId();
								eff.action.AsPersistentAction.PersistentDescriptionId = eff.action.getDescriptionId();
							}
						}
					}
				}
			}

			_state = PerfomItemState.OnPerformItemSkillEnded;
			_timerActual = 0f;
		}

		/// <summary>
		/// Raising the skill-performed event reaches OnSkillPerformed, which ends the node and
		/// fires its output.
		/// </summary>
		private void OnPerformItemSkillEnded()
		{
			_isPerformingItemSkill = false;
			_state = PerfomItemState.None;
			
			BattleHandler.Instance.callSkillPerformed(null , _savedMainTarget , _savedSkill);
		}

		private void OnMainActionStarted (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action)
		{
			SyncVia ("OnPerformMainStarted");
		}

		private void OnSkillPerformStarted (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
		{
			SyncVia ("OnPrePerformMainStarted");
		}

		/// <summary>
		/// end runs before SyncVia, so the handlers are detached before the graph continues.
		/// </summary>
		private void OnSkillPerformed (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
		{
			end ();
			SyncVia ("OnSkillPerformed");
		}

		/// <summary>
		/// update only drives the item path; a skill performed by a caster waits on BattleHandler
		/// events instead.
		/// </summary>
		public override void update (float dt)
		{
			base.update (dt);

			if ( isRunning && _isPerformingItemSkill)
			{
				_timerActual += dt;
				if ( _timerActual >= _timerTotal)
				{
					// The timer is reset before each step runs, and each step sets its own new
					// total.
					_timerActual = 0f;
					if ( _state == PerfomItemState.OnPerformItemAOEStarted)
					{
						OnPerformItemAOEStarted();
					}
					else if ( _state == PerfomItemState.OnPerformItemSkillEnded)
					{
						OnPerformItemSkillEnded();
					}

				}

			}
		}

		public override void end ()
		{
			BattleHandler.Instance.OnSkillPerformed -= OnSkillPerformed;
			BattleHandler.Instance.OnSkillPerformStarted -= OnSkillPerformStarted;
			BattleHandler.Instance.OnMainActionStarted -= OnMainActionStarted;

			base.end ();
		}
	}
}
