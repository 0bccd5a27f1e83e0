/*
 * Runs a Graph from this component's lifecycle. Update starts a stopped graph on "Sync" and
 * otherwise advances it by the frame time. Disabling stops it, and quit, pause and resume reach a
 * running graph as sync events.
 */
using UnityEngine;

public class Flowgraph : MonoBehaviour
{
    public Graph graph;

    void OnApplicationQuit()
    {
        if (graph != null && graph.isRunning)
            graph.syncNodes("OnQuit", "Sync");
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (graph != null && graph.isRunning)
        {
            if (pauseStatus)
                graph.syncNodes("OnPause", "Sync");
            else
                graph.syncNodes("OnResume", "Sync");
        }
    }


    void OnDisable()
    {
        if (graph != null && graph.isRunning)
        {
            graph.Stop();
        }
    }

    void Update()
    {
        if (graph != null)
        {
            if (!graph.isRunning)
            {
                graph.startGraph("Sync");
            }
            else
            {
                graph.update(Time.deltaTime);
            }
        }
    }
}
