/*
 * Switches the battle panel's autofight setting off, then continues through Sync.
 */
using Saga;
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	public class DisableAutoFight : Node
	{
    	public void Sync()
    	{
			BattleController.Instance.battlePanel.setAutofightValue(false);
			SyncVia("Sync");
    	}
	}
}
