/*
 * Fires its Sync output repeatedly while running. Sync starts the node, start resets the timer,
 * and update fires Sync each time timeElapsed reaches timeTotal, then draws a new interval.
 * Nothing in this class ends it, so end() must come from outside, for example from a Stop node.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.common
{
  
   [Serializable]
   [FlowgraphInput("Sync", Type = AnchorType.Default)]
    [FlowgraphOutput("Sync", Type = AnchorType.Default)]
    [FlowgraphNode("Signal")]
    public class Signal : Node
    {
        public float Offset;
        /// <summary>
        /// If 'stableSignal' is true, 'Time' is the exact delay between each node Sync.
        /// Otherwise, this delay will be a random value between 'Time' and 'Time + Offset'
        /// </summary>
        public bool stableSignal = true;

        public float Time = 1f;
        [NonSerialized]
        [HideInInspector]
        public float timeElapsed = 0f;
        [NonSerialized]
        [HideInInspector]
        public float timeTotal = 0f;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            restartTimer();
        }

        public void restartTimer()
        {
            timeElapsed = 0f;
            // For example, Time 1 and Offset 0.5 with stableSignal false give an interval between
            // 1 and 1.5 seconds, drawn again after every fire.
            timeTotal = stableSignal ? Time : UnityEngine.Random.Range(Time, Time + Offset);
        }

        public override void end()
        {
            base.end();
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
                timeElapsed += dt;
                // Time past timeTotal is discarded because restartTimer sets timeElapsed back to
                // zero, so a long frame does not bring the next fire forward.
                if (timeElapsed >= timeTotal)
                {
                    SyncVia("Sync");
                    restartTimer();
                }
            }
        }

        public override float GetProgress()
        {
            if (isRunning)
            {
                return Mathf.Clamp01(timeElapsed / timeTotal);
            }
            return float.NegativeInfinity;
        }
    }
}
