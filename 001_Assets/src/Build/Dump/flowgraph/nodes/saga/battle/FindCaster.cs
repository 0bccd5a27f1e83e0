/*
 * Flowgraph node that, after Sync starts it, searches the living, non-empty battle slots on its
 * next update for a caster matching casterRelation. When one is found, the node publishes it and
 * its active skill on output anchors, notifies the battle handler and fires OnFound; otherwise it
 * fires OnNotFound.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnNotFound", AnchorType.Event)]
	[FlowgraphOutput("skill", AnchorType.Other)]
	[FlowgraphOutput("OnFound", AnchorType.Event)]
	[FlowgraphOutput("caster", AnchorType.Other)]
	public class FindCaster : Node 
	{
		public Saga.Common.Relation casterRelation;
		/// <summary>
		/// Passed to the slot search as its fallback flag, used when no slot matches
		/// casterRelation.
		/// </summary>
		public bool anyIfNone = true;

		public FindCaster ()
		{

		}

		public void Sync ()
		{
			start ();
		}

		public override void update (float dt)
		{
			base.update (dt);

			if ( isRunning)
			{
				var find =  BattleController.Instance.AllSlots.AllNotEmpty().Alive();
				var foundWeakCaster = find.FindCaster( casterRelation , anyIfNone);

				if ( foundWeakCaster != null)
				{
					setValue ("caster", foundWeakCaster);
					setValue ("skill", foundWeakCaster.ActiveSkill );
					BattleHandler.Instance.callCasterSelected(foundWeakCaster);

					end();
					SyncVia ("OnFound");
				}
				else
				{
					end();
					SyncVia ("OnNotFound");
				} 
			}
		}
	}
}
