/*
 * Flowgraph node that starts on Sync and, on its next update, checks the battleInfo input. A valid
 * info has its player id, quest and encounter ids, units and items published, is stored on the
 * battle controller, and player units are initialized. That success continues through Sync. An
 * invalid info or a failed initialization marks the BattleScene ready and fires OnError.
 */
using System;
using Saga;
using UnityEngine;
using Saga.Common;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("battleInfo", AnchorType.Other)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnError", AnchorType.Event)]
	[FlowgraphOutput("playerId", AnchorType.String)]
	[FlowgraphOutput("questId", AnchorType.String)]
	[FlowgraphOutput("encounterId", AnchorType.String)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphNode("Init PvE battle")]
	[FlowgraphOutput("items", AnchorType.Array)]
	[FlowgraphOutput("units", AnchorType.Array)]
	[FlowgraphOutput("currentFloor", AnchorType.Integer)]
	public class InitPvEBattle : Node
	{
		public InitPvEBattle()
		{
		}

		public void Sync ()
		{
			start ();
		}

		/// <summary>
		/// Requires a non-null info, a non-empty PlayerId, a non-null PlayerUnits list with at
		/// least one entry, and a non-null PlayerItems. Enemy data and quest ids are not checked
		/// here. For example, an info with zero player units returns false.
		/// </summary>
		private bool isBattleValid(BattleInfo battleInfo)
		{
			if ( battleInfo == null)
			{
				return false;
			}

			if ( string.IsNullOrEmpty ( battleInfo.PlayerId ) )
			{
				return false;
			}

			if ( battleInfo.PlayerUnits == null )
			{
				return false;
			}

			if (battleInfo.PlayerUnits.Count == 0)
			{
				return false;
			}

			if (battleInfo.PlayerItems == null)
			{
				return false;
			}

			return true;
		}

		public override void update (float dt)
		{

			base.update (dt);

			if ( isRunning)
			{
				// Ending before the work means this update runs the setup once, whichever branch
				// follows.
				end();

				BattleInfo battleInfo = getInputValue("battleInfo" , null ) as BattleInfo;

				if ( isBattleValid (battleInfo ) )
				{
					// The ids are published as strings to match the String anchor types declared
					// on this node.
					setValue("playerId" , battleInfo.PlayerId.ToString ());
					setValue("questId" , battleInfo.MainQuestId.ToString ());
					setValue("encounterId" , battleInfo.SubQuestId.ToString () );
					setValue("units" , battleInfo.PlayerUnits );
					setValue("items", battleInfo.PlayerItems);
					BattleController.Instance.setBattleInfo ( battleInfo);
					// setBattleInfo above must precede this call, since InitializePlayerUnits
					// takes no arguments and relies on the stored battle.
					if ( !BattleController.Instance.InitializePlayerUnits () )
					{
						// On this error path and the invalid-info path below, the BattleScene
						// component, when present, is marked ready before OnError fires.
						if (BattleController.Instance != null && BattleController.Instance.GetComponent<BattleScene>() != null)
						{
							BattleController.Instance.GetComponent<BattleScene>().setReady();
						}
						SyncVia("OnError");
					}
					else
					{
						SyncVia ("Sync");
					}

				}
				else
				{
					if (BattleController.Instance != null && BattleController.Instance.GetComponent<BattleScene>() != null)
					{
						BattleController.Instance.GetComponent<BattleScene>().setReady();
					}
					SyncVia("OnError");
					
					return;
				}
			}
		}
	}
}
