/*
 * Flowgraph node for PvA battles. It exposes the battleInfo input's player and enemy units and
 * items as array outputs, stores the info on the battle controller, then initializes player units
 * and enemy units.
 */
using System;
using UnityEngine;
using Saga;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("battleInfo", AnchorType.Other)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphOutput("playerUnits", AnchorType.Array)]
	[FlowgraphOutput("enemyUnits", AnchorType.Array)]
	[FlowgraphOutput("playerItems", AnchorType.Array)]
	[FlowgraphNode("Init PvA battle")]
	[FlowgraphOutput("enemyItems", AnchorType.Array)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class InitPvABattle : Node
	{
		public InitPvABattle()
		{
		}

		public void Sync ()
		{
			BattleInfo battleInfo = getInputValue("battleInfo" , null ) as BattleInfo;

			setValue("playerUnits" , battleInfo.PlayerUnits );
			setValue("playerItems", battleInfo.PlayerItems);
			setValue("enemyUnits", battleInfo.EnemyUnits );
			setValue("enemyItems", battleInfo.EnemyItems);
			// setBattleInfo must come before both Initialize calls, which take no arguments and so
			// work from the stored battle.
			BattleController.Instance.setBattleInfo ( battleInfo);
			if ( !BattleController.Instance.InitializePlayerUnits () )
			{
				Debug.LogError ("Error initializing player units!");
			}

			if (!BattleController.Instance.InitializeEnemyUnits ())
			{
				Debug.LogError ("Error initializing enemy units!");
			}

			// Sync fires even when either initialization failed; failures are only logged.
			SyncVia ("Sync");
		}


	}
}
