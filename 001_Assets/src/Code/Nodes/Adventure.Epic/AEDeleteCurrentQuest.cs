/*
 * Clears the stored started-quest key from user prefs, then passes control on through Sync.
 */
using Saga.Common;

namespace flowgraph.nodes.saga.ae
{
	[FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("Sync", AnchorType.Default)]
	public class AEDeleteCurrentQuest : Node
	{
    	public void Sync()
    	{
			UserPrefs.RemoveKey(UserPrefsKey.key_started_quest_id);
    		SyncVia("Sync");
    	}
	}
}
