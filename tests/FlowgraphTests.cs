using System.Collections.Generic;
using System.IO;
using flowgraph.nodes.common;
using flowgraph.nodes.IO;
using UnityEngine;
using Xunit;

[FlowgraphInput("Sync", AnchorType.Default)]
[FlowgraphInput("Value", AnchorType.Other)]
public class ProbeNode : Node
{
    public List<string> log;
    public void Sync() { log.Add(title + getInputValue("Value") + "@" + Time.frameCount); }
}

[Collection("Host")]
public class FlowgraphTests
{
    readonly List<string> log = new List<string>();

    public FlowgraphTests() { Host.Reset(); }

    static T Add<T>(Graph g, string title = null) where T : Node
    {
        T n = ScriptableObject.CreateInstance<T>();
        n.title = title ?? typeof(T).Name;
        n.sortInputs();
        n.sortOutputs();
        n.graph = g;
        g.nodes.Add(n);
        return n;
    }

    static void Link(Node a, string output, Node b, string input)
    {
        a.Link(b, a.getOutputByTitle(output).Id, b.getInputByTitle(input).Id);
    }

    ProbeNode Probe(Graph g, string title)
    {
        ProbeNode p = Add<ProbeNode>(g, title);
        p.log = log;
        return p;
    }

    static GameObject Run(Graph g)
    {
        var go = new GameObject("flowgraph");
        go.AddComponent<Flowgraph>().graph = g;
        return go;
    }

    [Fact]
    public void SequenceDelayForeachEndRunFrameByFrameAndTheRootGraphStartsAgain()
    {
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = Add<Start>(g);
        Sequence seq = Add<Sequence>(g);
        Delay delay = Add<Delay>(g);
        delay.Time = 0.09f;
        Foreach each = Add<Foreach>(g);
        End end = Add<End>(g);
        Link(start, "Sync", seq, "Sync");
        Link(seq, "Sync1", delay, "Sync");
        Link(seq, "Sync2", Probe(g, "s2"), "Sync");
        Link(delay, "Sync", each, "Sync");
        ProbeNode step = Probe(g, "step");
        Link(each, "OnStep", step, "Sync");
        Link(each, "Item", step, "Value");
        Link(each, "OnFinished", end, "Sync");
        g.setDataValue("Array", new[] { 1, 2, 3 });
        Run(g);

        Host.Run(9);

        Assert.Equal(new[] { "s2@3", "step1@4", "step2@5", "step3@6", "s2@9" }, log);
    }

    [Fact]
    public void ExecuteRunsTheChildGraphLeavesByItsEndAndStopsOrRestarts()
    {
        Graph child = ScriptableObject.CreateInstance<Graph>();
        child.name = "child";
        Start cStart = Add<Start>(child);
        Delay delay = Add<Delay>(child);
        delay.Time = 0.05f;
        End cEnd = Add<End>(child);
        Link(cStart, "Sync", delay, "Sync");
        Link(delay, "Sync", cEnd, "Sync");
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = Add<Start>(g);
        Execute exec = Add<Execute>(g);
        exec.childGraph = child;
        Link(start, "Sync", exec, "Sync");
        Link(exec, "Sync", Probe(g, "after"), "Sync");
        Link(exec, "Sync", Add<Restart>(g), "Sync");
        GameObject go = Run(g);

        Host.Run(5);
        Assert.Equal(new[] { "after@3", "after@5" }, log);

        Host.Frame();
        go.SetActive(false);
        Assert.False(g.isRunning);
        Assert.False(delay.isRunning);
        Host.Run(3);
        go.SetActive(true);
        Host.Run(3);
        Assert.Equal(new[] { "after@3", "after@5", "after@12" }, log);
    }

    [Fact]
    public void AFileIsSavedAndReadBack()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-tests-" + System.Guid.NewGuid());
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = Add<Start>(g);
        SaveFile save = Add<SaveFile>(g);
        save.fileName = "note.txt";
        ReadFile read = Add<ReadFile>(g);
        read.fileName = "note.txt";
        ProbeNode got = Probe(g, "read:");
        Link(start, "Sync", save, "Sync");
        Link(save, "OnSuccess", read, "Sync");
        Link(read, "OnSuccess", got, "Sync");
        Link(read, "Text", got, "Value");
        g.setDataValue("Text", "hello");

        g.startGraph("Sync");

        Assert.Equal(new[] { "read:hello@0" }, log);
    }
}
