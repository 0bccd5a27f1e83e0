

/*
 * Always fires OnFailed when synced; it never sets userId or accessToken and does not read scope.
 */
namespace flowgraph.nodes.facebook
{
	[FlowgraphNode("Facebook.Login"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("userId", AnchorType.String), FlowgraphOutput("accessToken", AnchorType.String), FlowgraphOutput("OnSuccess", AnchorType.Event), FlowgraphOutput("OnFailed", AnchorType.Event)]
	[System.Serializable]
	public class Login : Node
	{
		public string scope;
    	public void Sync()
    	{
			SyncVia("OnFailed");
    	}

	}
}
