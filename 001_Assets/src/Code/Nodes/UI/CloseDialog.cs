/*
 * Closes every dialog matching the configured pop-up id, then continues through Sync. The id is
 * shown in brackets in the node title.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class CloseDialog : Node
	{
		public string popUpId = string.Empty;
		
		public override string Title {
			get { return string.Format("{0} [{1}]", base.Title, popUpId); }
		}
		
    	public void Sync()
    	{
			PanelManager.closeAllDialogs(popUpId);
			SyncVia("Sync");
    	}
	}
}
