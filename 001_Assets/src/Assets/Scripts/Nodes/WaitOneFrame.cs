/*
 * Delays the flow by one update: Sync starts the node, and the next update while it is running
 * ends it and fires Sync.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.common
{
	[Serializable]	
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync",  AnchorType.Default)]
	public class WaitOneFrame : Node
	{
		public void Sync()
		{
			start();
		}

		public override void update(float dt)
		{
			base.update(dt);
			if(isRunning)
			{
				end();
				SyncVia("Sync");
			}
		}
	}
}
