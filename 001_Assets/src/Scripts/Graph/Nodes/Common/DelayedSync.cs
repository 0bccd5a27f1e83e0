/*
 * Delays a Sync by Time seconds: Sync resets timeElapsed and starts the node, update adds dt while
 * running, and once Time is reached the node ends and fires its Sync output once.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.common
{


 [Serializable]
 [FlowgraphOutput("Sync", AnchorType.Default)]
    [FlowgraphInput("Sync", Type = AnchorType.Default)]
    [FlowgraphNode("Delay")]
    public class Delay : Node
    {
        public float Time;
        [NonSerialized]
        [HideInInspector]
        public float timeElapsed = 0f;

        public void Sync()
        {
            timeElapsed = 0f;
            start();
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
                timeElapsed += dt;

                if (timeElapsed >= Time)
                {
                    end();
                    SyncVia("Sync");
                }
            }
        }

        public override float GetProgress()
        {
            if (isRunning)
            {
                // For example, Time 2 and timeElapsed 0.5 give 0.25; when idle this returns
                // positive infinity instead of a 0 to 1 value.
                return Mathf.Clamp01(timeElapsed / Time);
            }
            return float.PositiveInfinity;
        }
    }
}
