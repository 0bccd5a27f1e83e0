/*
 * After a Sync, fires Sync1 to Sync4 in order, one per update, and then ends on the next update.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.common
{
   [Serializable]
    [FlowgraphOutput("Sync4", AnchorType.Default)]
    [FlowgraphNode("Sequence")]
   
  
    [FlowgraphInput("Sync", Type = AnchorType.Default)]
    [FlowgraphOutput("Sync1", AnchorType.Default)]
    [FlowgraphOutput("Sync2", AnchorType.Default)]
    [FlowgraphOutput("Sync3", AnchorType.Default)]
    public class Sequence : Node
    {
        private int idx = 0;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            idx = 0;
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
                // idx runs from 0 to 4: updates one to four increment it and fire names[1] to
                // names[4], and the fifth update calls end(); names[0] is never used because the
                // increment comes first.
                if (idx < 4)
                {
                    idx++;
                    string[] names = new string[] { string.Empty, "Sync1", "Sync2", "Sync3", "Sync4" };
                    SyncVia(names[idx]);
                }
                else
                {
                    end();
                }
            }
        }
    }
}
