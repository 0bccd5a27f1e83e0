/*
 * Finds the dialogs for a pop-up id, hooks their shown, hidden and result events, shows them, and
 * stays running until they close. Each result is stored in the result output before OnResult
 * fires. Closing ends the node, which unhooks the handlers. If no dialog is found, nothing fires
 * and the node never starts.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{    
    [FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnOpenned", AnchorType.Event), FlowgraphOutput("OnClosed", AnchorType.Event), FlowgraphOutput("OnResult", AnchorType.Event), FlowgraphOutput("result", AnchorType.Other)]
    [System.Serializable]
	public class Dialog : Node
    {
		[HideInInspector]
		public PanelPopUpHelper panel;
		public string popUpId = string.Empty;
		private PanelPopUpHelper popup;
		
		public override string Title {
			get { return string.Format("{0} [{1}]", base.Title, popUpId); }
		}
		
    	public void Sync()
    	{
			popup = PanelManager.findAllDialogs(popUpId);
			if(popup)
			{
				// Handlers are attached before showing, so a shown event raised during
				// showAllDialogs still reaches OnShown.
				popup.OnPanelShown += OnShown;
				popup.OnPanelHidden += OnClosed;
				popup.OnPanelResult += OnResult;
				PanelManager.showAllDialogs(popUpId);
				start();
			}
    	}
		
		void OnShown()
		{
			SyncVia("OnOpenned");
		}
		
		void OnClosed()
		{	
			// The node ends before firing, so handlers are removed before downstream nodes react.
			end();
			SyncVia("OnClosed");
		}
		
		void OnResult ( DialogResult result ) {
			setValue("result", result);
			SyncVia("OnResult");
		}
    	
        public override void start()
        {
    		base.start();
        }

        public override void end()
        {
    		base.end();
			
			if (popup)
			{
				popup.OnPanelShown -= OnShown;
				popup.OnPanelHidden -= OnClosed;
				popup.OnPanelResult -= OnResult;
			}
        }

        public override float GetProgress()
        {
            return float.NegativeInfinity;
        }
	}
}
