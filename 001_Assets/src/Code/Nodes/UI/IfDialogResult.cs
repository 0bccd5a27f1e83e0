/*
 * Reads a DialogResult from the result input and fires OnTrue when it equals checkResult,
 * otherwise OnFalse. The cast expects the input to hold a DialogResult.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnTrue", AnchorType.Event), FlowgraphOutput("OnFalse", AnchorType.Event), FlowgraphInput("result", AnchorType.Other)]
	[System.Serializable]
	public class IfDialogResult : Node
	{
		public DialogResult checkResult;
		
		public override string Title {
			get { return string.Format("{0} [{1}]", base.Title, checkResult.ToString()); }
		}
		
    	public void Sync()
    	{
			DialogResult result = (DialogResult)getInputValue("result");
			if( checkResult == result )
			{
				SyncVia("OnTrue");
			}
			else
			{
				SyncVia("OnFalse");
			}
    	}
	}
}
