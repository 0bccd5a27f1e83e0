/*
 * Turns input layer 0 off, then continues through Sync.
 */
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	public class DisablePlayerInput : Node
	{
    	public void Sync()
    	{
			InputLayers.setLayerActivity(0, false);
			SyncVia("Sync");
    	}
	}
}
