/*
 * Flowgraph node that, on the update after Sync starts it, reads a caster from the Unit input and
 * asks the battle slots for the selected target. A hit publishes caster, target and skill and
 * fires OnFound. A missing target, or a Unit input that is missing or not a BattleSlotBase, fires
 * OnNotFound.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Unit", AnchorType.Other)]
	[FlowgraphInput("skill", AnchorType.Other)]
	[FlowgraphOutput("OnFound", AnchorType.Event)]
	[FlowgraphOutput("OnNotFound", AnchorType.Event)]
	[FlowgraphOutput("target", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("skill", AnchorType.Other)]
	[FlowgraphOutput("caster", AnchorType.Other)]
	public class FindTarget : Node 
	{
		public bool anyIfNone = true;

		public FindTarget ()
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
				// Because end is called before the lookup, no branch below has to call it.
				end ();

				var caster = getInputValue("Unit", null) as BattleSlotBase;

				if (  caster != null)
				{
					var skill = getInputValue("skill", null) as SkillInfo;

					GameConsole.Log ("FIND TARGET:");

					var target = BattleController.Instance.AllSlots.FindSelectedTarget(caster , anyIfNone);

					if ( target != null)
					{
						// Caster and skill are passed on with the target so later nodes can read
						// all three here. Skill is null if the skill input is missing or not a
						// SkillInfo.
						setValue ("caster", caster);
						setValue ("target", target);
						setValue ("skill", skill );

						SyncVia ("OnFound");
					}
					else
					{
						SyncVia ("OnNotFound");
					}


				}
				else
				{
					GameConsole.LogError ("GRAPH:FINDTARGET caster unit is null!");
					SyncVia ("OnNotFound");
				} 
			}
		}


	}
}
