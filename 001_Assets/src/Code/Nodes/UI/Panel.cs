/*
 * Opens the dialog named by popUpId when Sync fires, emits OnOpenned on the next update while
 * running, and emits OnClosed once the panel reports it is hidden.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{    
    [FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnOpenned", AnchorType.Event), FlowgraphOutput("OnClosed", AnchorType.Event), FlowgraphOutput("result", AnchorType.Other)]
    [System.Serializable]
	public class Panel : Node
    {
		[HideInInspector]
		public PanelPopUpHelper panel;
		public string popUpId = string.Empty;
		
		public override string Title {
			get { return  base.Title + " [" + popUpId + "]"; }
		}
		void OnShown()
		{
		}
		
		void OnClosed()
		{	
			// Unsubscribing first means a later hide of the same helper fires OnClosed again only
			// if Sync subscribes again.
			panel.OnPanelHidden -= OnClosed;
			SyncVia("OnClosed");
		}
		
		
    	public void Sync()
    	{
			panel = PanelManager.showAllDialogs(popUpId);
			// If no helper comes back, no close handler is attached, so OnClosed never fires for
			// this run.
			if (panel)
				panel.OnPanelHidden += OnClosed;
			start();
    	}
    	
        public override void start()
        {
    		base.start();
        }

        public override void end()
        {
    		base.end();
			
        }

		public override void update(float dt)
        {
            base.update(dt);

            if (isRunning) {
                end();
				SyncVia("OnOpenned");
            }
        }
        public override float GetProgress()
        {
            return float.NegativeInfinity;
        }
	}
}
