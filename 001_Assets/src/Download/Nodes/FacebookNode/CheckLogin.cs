
/*
 * Branches on whether the player info holds a Facebook id. It fires OnDoLogin when the id's string
 * form is non-empty, otherwise OnDontLogin.
 */
namespace flowgraph.nodes.facebook
{
	[FlowgraphNode("Facebook.CheckLogin"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnDoLogin", AnchorType.Event), FlowgraphOutput("OnDontLogin", AnchorType.Event)]
	[System.Serializable]
	public class CheckLogin : Node
	{
    	public void Sync()
    	{
			string facebookId = PlayerInfo.sharedInstance. facebookId.ToString ();
			if (!string.IsNullOrEmpty (facebookId))
			{
				SyncVia("OnDoLogin");
			}
			else
			{
				SyncVia("OnDontLogin");
			}
    	}

	}
}
