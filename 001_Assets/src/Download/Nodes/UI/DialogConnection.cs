/*
 * Its Sync does nothing. The OnResult handler ends the node and maps Cancel to OnRestart and Ok to
 * OnRetry; other results fire nothing.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnRestart", AnchorType.Event), FlowgraphOutput("OnRetry", AnchorType.Event)]
	[System.Serializable]
	public class DialogConnection : Node
	{
		[HideInInspector]
		public UIPanelNetworkError popup;
		
    	public void Sync()
    	{
    	}
		
		void OnResult ( DialogResult result ) {
			end();
			
			if( result == DialogResult.Cancel )
			{
				SyncVia("OnRestart");
			}
			else if( result == DialogResult.Ok )
			{
				SyncVia("OnRetry");
			}
		}
	}
}
