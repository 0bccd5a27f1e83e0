using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle.ui
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnRestart", AnchorType.Event)]
    [FlowgraphOutput("OnOk", AnchorType.Event)]
    [Serializable]
    public class ShowBattleLost : Node
    {
    }
}
