using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.ui
{
	/// <summary>
	/// Does nothing but pass control straight through from Sync to Sync.
	/// </summary>
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	[System.Serializable]
	public class OnPause : Node
	{
    	public void Sync()
    	{
			SyncVia("Sync");
    	}
	}
}
