/*
 * Flowgraph node that sets up the enemy wave. It takes monsters from the Monsters input, or
 * failing that from the current battle's wave info, and hands them to the battle controller. It
 * continues through Sync only if that initialization succeeds.
 */
using UnityEngine;
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphNode("Init monsters")]
	[FlowgraphOutput("Sync", AnchorType.Event)]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphInput("Monsters", AnchorType.Array)]
	public class InitMonsters : Node 
	{
		public InitMonsters ()
		{
		}

		public void Sync ()
		{
			var monsters = getInputValue ("Monsters", null) as MonsterInfoList;
            // Without a usable Monsters input, the node walks controller, battle and WaveInfo in
            // turn and logs the first link that is missing.
            if (monsters == null)
            {
                if (BattleController.Instance != null)
                {
                    if (BattleController.Instance.battle != null)
                    {
                        if (BattleController.Instance.battle.WaveInfo != null)
                        {
							monsters = BattleController.Instance.battle.WaveInfo.Monsters;
                        }
						else
							Debug.Log("Battle info wave not initialized");
                    }
					else
						Debug.Log("Battle info not initialized");
                }
				else
					Debug.Log("Battle Controller not initialized");
            }
			if( monsters == null )
			{
				Debug.Log("First battle wave monsters are null!");
			}
			// Only a true result continues the graph. On false, the node logs an error and fires
			// no output, so the flow stops here.
			var result = BattleController.Instance.InitializeEnemies (monsters);
			if (result) {
				SyncVia ("Sync");
			}
			else
			{
				Debug.LogError("Error initializing wave monsters!");
			}
		}
	}
}
