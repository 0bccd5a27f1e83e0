/*
 * Flowgraph node whose Sync passes control straight on through its Sync output without reading its
 * unit input or changing battle state.
 */
using System;
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("unit", AnchorType.Other)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class ResetCooldown : Node
	{
		public void Sync()
		{
			SyncVia("Sync");
        }
	}
}
