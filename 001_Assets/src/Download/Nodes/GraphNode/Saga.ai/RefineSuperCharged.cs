/*
 * Declares a flowgraph node with a Sync input, a characters array on both sides, and OnFound and
 * OnNotFound events.
 */
using Saga;

namespace flowgraph.nodes.saga.ai
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphInput("characters", AnchorType.Array), FlowgraphOutput("OnFound", AnchorType.Event), FlowgraphOutput("OnNotFound", AnchorType.Event), FlowgraphOutput("characters", AnchorType.Array)]
	[System.Serializable]
	public class RefineSuperCharged : Node
	{
    	public void Sync()
    	{
			// OnFound is never named by this method; every Sync call hands OnNotFound to SyncVia.
			SyncVia("OnNotFound");
		}
	}
}
