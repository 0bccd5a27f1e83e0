
/*
 * Always fires OnFailed when synced; the OnSuccess output is never triggered here.
 */
namespace flowgraph.nodes.facebook
{	
	[FlowgraphNode("Facebook.Init"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnSuccess", AnchorType.Event), FlowgraphOutput("OnFailed", AnchorType.Event)]
	[System.Serializable]
	public class Init : Node
	{        
    	public void Sync()
    	{
			SyncVia("OnFailed");
    	}

	}
}
