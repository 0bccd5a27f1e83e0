/*
 * Flowgraph end node that packs the current battle and the configured completion state into a
 * BattleResult, removes the started quest id from UserPrefs, and asynchronously loads the Map
 * scene with that result.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.battle
{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	public class ExitBattle : Node 
	{
		public BattleCompletionState state;

		public ExitBattle ()
		{

		}

		public void Sync ()
		{
			var result = new BattleResult ();

			result.battleInfo = BattleController.Instance.battle;
			result.battleCompletionState = state;

			UserPrefs.RemoveKey (UserPrefsKey.key_started_quest_id);

			SceneManager.sharedManager.changeSceneAsync ( "Map" , result);
		}
	}
}
