/*
 * Flowgraph node that switches the battle input layer on when its Sync input fires, then passes
 * control on through its Sync output.
 */
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)] 
	public class EnablePlayerInput : Node
	{
		public EnablePlayerInput ()
		{
		}

		public void Sync ()
		{
			InputLayers.setLayerActivity( InputLayer.Battle , true);
			SyncVia("Sync");
		}
	}
}
