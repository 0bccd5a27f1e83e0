using UnityEngine;

// A scene run by a flowgraph: the graph starts once the scene's data is set (initDelayed) and ticks every frame
public class FlowgraphScene : IScene
{
    public Graph graph;

    public override void initDelayed()
    {
        base.initDelayed();
        if (graph != null && !graph.isRunning)
        {
            graph.startGraph("Sync");
        }
    }

    public override void update()
    {
        base.update();
        if (graph != null && graph.isRunning)
        {
            graph.update(Time.deltaTime);
        }
    }

    public virtual void onPause(bool pause)
    {
        if (graph != null && graph.isRunning)
        {
            graph.syncNodes(pause ? "OnPause" : "OnResume", "Sync");
        }
    }

    public virtual void dealloc()
    {
        if (graph != null && graph.isRunning)
        {
            graph.Stop();
        }
    }

    void OnDestroy()
    {
        dealloc();
    }
}
