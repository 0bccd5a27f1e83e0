/*
 * Hides the load panel when one is current, then always continues through Sync.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class HideLoadPanel : Node
	{
    	public void Sync()
    	{
			if( UILoadPanel.Current )
			{
				UILoadPanel.Hide();
			}
			SyncVia("Sync");
    	}
	}
}
