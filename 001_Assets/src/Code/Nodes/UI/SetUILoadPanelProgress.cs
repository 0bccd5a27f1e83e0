/*
 * Sets the current load panel's progress bar to ratio when one exists, then always continues
 * through Sync.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class SetUILoadPanelProgress : Node
	{		
		public float ratio;
		public void Sync()
    	{
			if( UILoadPanel.Current)
			{
				UILoadPanel.Current.progressBar.setValue(ratio);	
			}
			SyncVia("Sync");
    	}
	}
}
