/*
 * After a Sync, checks InternetChecker.InternetAvaible on every update while running; once it is
 * true, the node ends and fires OnHaveInternet.
 */
using UnityEngine;
using System;

namespace flowgraph.nodes.cloud
{
[Serializable] 
[FlowgraphOutput("OnHaveInternet", AnchorType.Event)]   
    [FlowgraphInput( "Sync", Type = AnchorType.Default )]
    public class WaitForInternet : Node
    {
        public void Sync()
        {
            start();
        }

        public override void update(float dt)
        {
            base.update(dt);
            if (isRunning)
            {
                if (InternetChecker.InternetAvaible)
                {
                    end();
                    SyncVia("OnHaveInternet");
                }
            }
        }
    }

}
