
/*
 * Passes control straight through from Sync to Sync.
 */
namespace flowgraph.nodes.facebook
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class Logout : Node
	{
    	public void Sync()
    	{
			SyncVia("Sync");
    	}
	}
}
