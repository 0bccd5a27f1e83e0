/*
 * Restores music and sound effects to the player's stored settings. Each flag chooses whether its
 * channel is restored, and an unchecked channel is left as it is.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.music
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [Serializable]
    public class UnMuteMusic : Node
    {
        public bool music = true;
        public bool sfx = true;

        public void Sync()
        {
            if (music)
            {
                BackgroundMusic.EnableMusic(PlayerInfo.sharedInstance.settings.musicOn);
            }
            if (sfx)
            {
                BackgroundMusic.EnableSfx(PlayerInfo.sharedInstance.settings.sfxOn);
            }
            SyncVia("Sync");
        }
    }
}
