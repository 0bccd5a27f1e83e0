/*
 * Flowgraph node for PvP battles. It publishes player and enemy units and items from the
 * battleInfo input and stores the info on the battle controller. It then initializes both sides
 * and sets the opening turn from whether this player is the host. Initialization failures are
 * logged, and Sync fires in every case.
 */
using System;
using UnityEngine;
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphOutput("playerUnits", AnchorType.Array)]
	[FlowgraphOutput("playerItems", AnchorType.Array)]
	[FlowgraphOutput("enemyUnits", AnchorType.Array)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("battleInfo", AnchorType.Other)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphNode("Init PvP battle")]
	[FlowgraphOutput("enemyItems", AnchorType.Array)]
	public class InitPvPBattle : Node
	{
		public InitPvPBattle()
		{
		}

		public void Sync()
		{
			BattleInfo battleInfo = getInputValue ("battleInfo", null) as BattleInfo;
			
			setValue("playerUnits" , battleInfo.PlayerUnits );
			setValue("playerItems", battleInfo.PlayerItems);
			setValue("enemyUnits", battleInfo.EnemyUnits);
			setValue("enemyItems", battleInfo.EnemyItems);
			// This must come before the two Initialize calls, which take no arguments and read the
			// stored battle.
			BattleController.Instance.setBattleInfo(battleInfo);
			if(!BattleController.Instance.InitializePlayerUnits())
			{
				Debug.LogError("Error initializing player units!");
			}
			
			if (!BattleController.Instance.InitializeEnemyUnits())
			{
				Debug.LogError("Error initializing enemy units!");
			}
			// Host status comes from comparing the first pvpData entry's playerId with this
			// player's id as a string. A host starts with Turn set to Friendly, and the other side
			// with Hostile.
			var isHost = battleInfo.pvpData[0].playerId == battleInfo.PlayerId.ToString();
			Debug.Log ("IS HOST = " + isHost.ToString());
			BattleController.Instance.Turn = isHost ? Relation.Friendly : Relation.Hostile;

			SyncVia("Sync");
		}
	}
}
