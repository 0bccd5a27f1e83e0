/*
 * Flowgraph node that unpacks a BattleInfo from its battleInfo input into separate outputs: player
 * id, name and level, and enemy id, name and level. It fires OnValid after writing them. If the
 * info is unusable, it fires OnInvalid and writes nothing.
 */
using System;
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnValid", AnchorType.Event)]
	[FlowgraphOutput("OnInvalid", AnchorType.Event)]
	[FlowgraphOutput("playerId", AnchorType.String)]
	[FlowgraphOutput("playerName", AnchorType.String)]
	[FlowgraphOutput("playerLevel", AnchorType.Integer)]
	[FlowgraphOutput("enemyId", AnchorType.String)]
	[FlowgraphOutput("enemyLevel", AnchorType.Integer)]
	[FlowgraphOutput("enemyName", AnchorType.String)]
	[FlowgraphInput("battleInfo", AnchorType.Other)]
	[FlowgraphNode("GetBattleInfo")]
	public class GetBattleInfo : Node
	{
		public GetBattleInfo()
		{
		}

		public void Sync()
		{
			var battleInfo = getInputValue("battleInfo" , null) as BattleInfo;
			// Both ids must be non-empty. For example, an info with PlayerId set but EnemyId empty
			// goes to OnInvalid, and none of the six outputs is written on this pass.
			if( battleInfo != null && !string.IsNullOrEmpty(battleInfo.PlayerId) && !string.IsNullOrEmpty(battleInfo.EnemyId))
			{
				setValue( "playerName", battleInfo.PlayerName);
				setValue( "playerId", battleInfo.PlayerId);
				setValue( "playerLevel" , battleInfo.PlayerLevel);
				setValue( "enemyName", battleInfo.EnemyName);
				setValue( "enemyId" , battleInfo.EnemyId);
				setValue( "enemyLevel" , battleInfo.EnemyLevel);
				SyncVia("OnValid");
			}
			else
			{
				SyncVia("OnInvalid");
			}
		}
	}
}
