/*
 * Routes Sync to OnEditor when running inside the Unity Editor and to OnApplication in a built
 * player.
 */
using System;
using System.Runtime.CompilerServices;

namespace flowgraph.nodes.saga.battle.panel {
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnEditor", AnchorType.Event)]
	[FlowgraphOutput("OnApplication", AnchorType.Event)]
	[Serializable]
	public class IsEditor : Node {
		public void Sync() {
			if (UnityEngine.Application.isEditor)
				SyncVia ("OnEditor");
			else
				SyncVia ("OnApplication");
		}
	}
}
