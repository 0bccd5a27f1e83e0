/*
 * Passes control straight through from Sync to Sync, leaving the characters output unset.
 */
using Saga;

namespace flowgraph.nodes.saga.ai
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default), FlowgraphOutput("characters", AnchorType.Array)]
	[System.Serializable]
	public class GetCharacters : Node
	{
    	public void Sync()
    	{
    		SyncVia("Sync");
    	}
	}
}
