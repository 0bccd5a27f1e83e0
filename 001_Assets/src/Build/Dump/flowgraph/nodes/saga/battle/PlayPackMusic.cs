/*
 * Flowgraph node that reloads the player's saved info and starts battle music only when the music
 * setting is on. It then always continues through Sync.
 */
using Saga;

namespace flowgraph.nodes.saga.battle
{
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("Sync", AnchorType.Default)]
	public class PlayPackMusic : Node
	{
		public PlayPackMusic()
		{
		
		}

		public  void Sync()
		{
			PlayerInfo.sharedInstance.Load ();
			if(PlayerInfo.sharedInstance.settings.musicOn)
			{
				BattleController.Instance.playMusic();
			}
			SyncVia("Sync");
		}
	}
}
