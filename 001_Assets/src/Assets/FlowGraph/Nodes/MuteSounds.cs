/*
 * Passes the music and sfx fields straight to BackgroundMusic's enable calls, then continues via
 * Sync; with their defaults of true, both channels are enabled.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.music
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("Sync", AnchorType.Default)]
    [Serializable]
    public class MuteMusic : Node
    {
        public bool music = true;
        public bool sfx = true;

        public void Sync()
        {
            BackgroundMusic.EnableMusic(music);
            BackgroundMusic.EnableSfx(sfx);
            SyncVia("Sync");
        }
    }
}
