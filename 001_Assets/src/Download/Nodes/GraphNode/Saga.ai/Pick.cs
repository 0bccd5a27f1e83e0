/*
 * Ignores its characters input and always fires OnInvalid, never setting the character output.
 */
using Saga;

namespace flowgraph.nodes.saga.ai
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphInput("characters", AnchorType.Array), FlowgraphOutput("OnInvalid", AnchorType.Event), FlowgraphOutput("OnValid", AnchorType.Event), FlowgraphOutput("character", AnchorType.Other)]
	[System.Serializable]
	public class Pick : Node
	{
    	public void Sync()
    	{
			SyncVia("OnInvalid");
		}
	}
}
