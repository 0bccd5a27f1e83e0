/*
 * Graph node with a characters input and outputs; when Sync fires it always emits OnNotFound, and
 * its title shows the chosen Relation.
 */
using Saga;
using Saga.Common;
using UnityEngine;

namespace flowgraph.nodes.saga.ai
{    
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphInput("characters", AnchorType.Array), FlowgraphOutput("OnFound", AnchorType.Event), FlowgraphOutput("OnNotFound", AnchorType.Event), FlowgraphOutput("characters", AnchorType.Array)]
	[System.Serializable]
	public class RefineByRelation : Node
	{
		public Relation Relation;
		
		public override string Title {
			// The title is the base title, a colon, then the Relation value.
			get { return base.Title + ":" + Relation.ToString(); }
		}
		
    	public void Sync()
    	{
			SyncVia("OnNotFound");
		}
	}
}
