/*
 * Flowgraph node that resolves a BattleInfo and branches on its mode to OnPVE, OnPVA or OnPVP. A
 * missing info or any other mode goes to OnError. The resolved info is also passed on through the
 * battleInfo output.
 */
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnPVE", AnchorType.Event)]
	[FlowgraphOutput("OnPVA", AnchorType.Event)]
	[FlowgraphInput("battleInfo", AnchorType.Other)]
	[FlowgraphOutput("battleInfo", AnchorType.Other)]
	[FlowgraphOutput("OnPVP", AnchorType.Event)]
	[FlowgraphOutput("OnError", AnchorType.Event)]
	[FlowgraphNode("Get battle mode")]
	public class GetBattleMode : Node
	{
		public GetBattleMode()
		{
		}

		public void Sync()
		{
			// An unconnected input, or one that is not a BattleInfo, falls back to the battle
			// controller's current battle.
			BattleInfo battleInfo = getInputValue("battleInfo" , null) as BattleInfo;
			if(battleInfo == null)
			{
				battleInfo = BattleController.Instance.battle;
			}

			// The output is set before branching, even when it is null, so every branch sees the
			// same resolved info.
			setValue ("battleInfo", battleInfo);

			if (battleInfo != null)
			{
				GameConsole.Log ("Battle Info Mode: " + battleInfo.mode.ToString ());
				if (battleInfo.mode == BattleMode.PvE)
				{
					SyncVia ("OnPVE");
				}
				else if (battleInfo.mode == BattleMode.PvA)
				{
					SyncVia ("OnPVA");
				}
				else if (battleInfo.mode == BattleMode.PvP)
				{
					SyncVia ("OnPVP");
				}
				else
				{
					SyncVia ("OnError");
				}

			}
			else 
			{
				SyncVia ("OnError");
			}
		}

	}
}
