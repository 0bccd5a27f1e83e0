using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Graph : ScriptableObject
{
    public List<Node> nodes = new List<Node>();

    [NonSerialized]
    public bool isRunning;

    [NonSerialized]
    public Node parentNode;

    private Dictionary<string, object> data = new Dictionary<string, object>();

    /// <summary>
    /// Runs the graph: fires every Start node whose SyncName is syncName. No other node is started.
    /// </summary>
    public void startGraph(string syncName)
    {
        isRunning = true;
        foreach (Node n in nodes.ToArray())
        {
            flowgraph.nodes.common.Start start = n as flowgraph.nodes.common.Start;
            if (start != null && start.SyncName == syncName)
                start.Sync();
        }
    }

    /// <summary>
    /// Ticks every node; each node checks its own isRunning.
    /// </summary>
    public void update(float dt)
    {
        foreach (Node n in nodes.ToArray())
            n.update(dt);
    }

    /// <summary>
    /// Force-ends the running nodes.
    /// </summary>
    public void Stop()
    {
        foreach (Node n in nodes.ToArray())
            if (n.isRunning)
                n.forceEnd();
        isRunning = false;
    }

    /// <summary>
    /// Syncs every node whose class name or title is nodeName through its input func.
    /// </summary>
    public void syncNodes(string nodeName, string func)
    {
        foreach (Node n in nodes.ToArray())
            if (n.GetType().Name == nodeName || n.title == nodeName)
                n.SyncFrom(func);
    }

    public void setDataValue(string key, object value)
    {
        data[key] = value;
    }

    public object getDataValue(string key)
    {
        object value;
        return data.TryGetValue(key, out value) ? value : null;
    }
}
