/*
 * Builds small flowgraphs in code and checks which nodes they reach, in what order and on which
 * frame. ProbeNode is the recorder: each probe appends its title, its Value input and the frame
 * count to the log shared through Probe. Graphs attached to a GameObject by Run start by
 * themselves over later frames, so those cases advance the host and expect frame numbers above 0.
 * Graphs started with startGraph run within the call, so their entries end in @0.
 */
using System.Collections.Generic;
using System.IO;
using flowgraph.nodes.common;
using flowgraph.nodes.IO;
using flowgraph.nodes.saga.ai;
using flowgraph.nodes.saga.battle.panel;
using flowgraph.nodes.saga.ui;
using UnityEngine;
using Xunit;

/// <summary>
/// Sync is the input the links fire; Value is the data input that Sync reads through getInputValue.
/// </summary>
[FlowgraphInput("Sync", AnchorType.Default)]
[FlowgraphInput("Value", AnchorType.Other)]
public class ProbeNode : Node
{
    public List<string> log;
    /// <summary>
    /// An unlinked Value adds nothing to the entry, as in s2@3.
    /// </summary>
    public void Sync() { log.Add(title + getInputValue("Value") + "@" + Time.frameCount); }
}

[Collection("Host")]
public class FlowgraphTests
{
    /// <summary>
    /// xUnit makes a new instance for each case, so every case starts with an empty log.
    /// </summary>
    readonly List<string> log = new List<string>();

    public FlowgraphTests() { Host.Reset(); }


    ProbeNode Probe(Graph g, string title)
    {
        ProbeNode p = SceneBuilder.AddNode<ProbeNode>(g, title);
        p.log = log;
        return p;
    }

    static GameObject Run(Graph g)
    {
        var go = new GameObject("flowgraph");
        // The GameObject is returned so a case can deactivate and reactivate the running graph.
        go.AddComponent<Flowgraph>().graph = g;
        return go;
    }

    [Fact]
    public void SequenceDelayForeachEndRunFrameByFrameAndTheRootGraphStartsAgain()
    {
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = SceneBuilder.AddNode<Start>(g);
        Sequence seq = SceneBuilder.AddNode<Sequence>(g);
        Delay delay = SceneBuilder.AddNode<Delay>(g);
        // The Foreach only starts after 0.09 s of delay.
        delay.Time = 0.09f;
        Foreach each = SceneBuilder.AddNode<Foreach>(g);
        End end = SceneBuilder.AddNode<End>(g);
        SceneBuilder.Link(start, "Sync", seq, "Sync");
        SceneBuilder.Link(seq, "Sync1", delay, "Sync");
        SceneBuilder.Link(seq, "Sync2", Probe(g, "s2"), "Sync");
        SceneBuilder.Link(delay, "Sync", each, "Sync");
        ProbeNode step = Probe(g, "step");
        SceneBuilder.Link(each, "OnStep", step, "Sync");
        SceneBuilder.Link(each, "Item", step, "Value");
        SceneBuilder.Link(each, "OnFinished", end, "Sync");
        // The Foreach walks this graph value one item per frame, which gives step1, step2 and
        // step3.
        g.setDataValue("Array", new[] { 1, 2, 3 });
        Run(g);

        Host.Run(9);

        // Sync2 fires at frame 3 while Sync1 waits on the delay. After the last step, End finishes
        // the root graph, which starts again, so s2 appears a second time at frame 9.
        Assert.Equal(new[] { "s2@3", "step1@4", "step2@5", "step3@6", "s2@9" }, log);
    }

    [Fact]
    public void ExecuteRunsTheChildGraphLeavesByItsEndAndStopsOrRestarts()
    {
        Graph child = ScriptableObject.CreateInstance<Graph>();
        child.name = "child";
        Start cStart = SceneBuilder.AddNode<Start>(child);
        Delay delay = SceneBuilder.AddNode<Delay>(child);
        delay.Time = 0.05f;
        End cEnd = SceneBuilder.AddNode<End>(child);
        SceneBuilder.Link(cStart, "Sync", delay, "Sync");
        SceneBuilder.Link(delay, "Sync", cEnd, "Sync");
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = SceneBuilder.AddNode<Start>(g);
        Execute exec = SceneBuilder.AddNode<Execute>(g);
        // The child runs until its End, and then Execute continues through its own Sync output.
        exec.childGraph = child;
        SceneBuilder.Link(start, "Sync", exec, "Sync");
        SceneBuilder.Link(exec, "Sync", Probe(g, "after"), "Sync");
        // Restart on that same output starts the parent again, so after is logged again at frame
        // 5.
        SceneBuilder.Link(exec, "Sync", SceneBuilder.AddNode<Restart>(g), "Sync");
        GameObject go = Run(g);

        Host.Run(5);
        Assert.Equal(new[] { "after@3", "after@5" }, log);

        Host.Frame();
        // Deactivating the object stops both the parent graph and the delay inside the running
        // child.
        go.SetActive(false);
        Assert.False(g.isRunning);
        Assert.False(delay.isRunning);
        Host.Run(3);
        // Reactivated, the graph starts over and next logs after at frame 12.
        go.SetActive(true);
        Host.Run(3);
        Assert.Equal(new[] { "after@3", "after@5", "after@12" }, log);
    }

    [Fact]
    public void AFileIsSavedAndReadBack()
    {
        // A fresh temporary folder, so no earlier note.txt can be read back.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "saga-tests-" + System.Guid.NewGuid());
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = SceneBuilder.AddNode<Start>(g);
        SaveFile save = SceneBuilder.AddNode<SaveFile>(g);
        save.fileName = "note.txt";
        ReadFile read = SceneBuilder.AddNode<ReadFile>(g);
        read.fileName = "note.txt";
        ProbeNode got = Probe(g, "read:");
        SceneBuilder.Link(start, "Sync", save, "Sync");
        SceneBuilder.Link(save, "OnSuccess", read, "Sync");
        SceneBuilder.Link(read, "OnSuccess", got, "Sync");
        SceneBuilder.Link(read, "Text", got, "Value");
        // The saved text is taken from this graph value.
        g.setDataValue("Text", "hello");

        // Save, read and probe all complete within this call, so the only entry is at frame 0.
        g.startGraph("Sync");

        Assert.Equal(new[] { "read:hello@0" }, log);
    }

    [Fact]
    public void ToggleAutoFightFlipsTheBattlePanelsAutoFightToggleAndSyncsOn()
    {
        var battle = new GameObject("battle");
        BattlePanel panel = battle.AddComponent<BattlePanel>();
        panel.buttonAutoFight = battle.AddComponent<UnityEngine.UI.Toggle>();
        // The BattleController on the same object is given the panel whose toggle the node is
        // expected to flip.
        battle.AddComponent<BattleController>().battlePanel = panel;
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = SceneBuilder.AddNode<Start>(g);
        ToggleAutoFight toggle = SceneBuilder.AddNode<ToggleAutoFight>(g);
        SceneBuilder.Link(start, "Sync", toggle, "Sync");
        SceneBuilder.Link(toggle, "Sync", Probe(g, "after"), "Sync");

        g.startGraph("Sync");

        Assert.True(panel.buttonAutoFight.isOn);
        Assert.Equal(new[] { "after@0" }, log);
    }

    [Fact]
    public void EachRefineNodeGivenNoCharactersSyncsOnThroughOnNotFound()
    {
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = SceneBuilder.AddNode<Start>(g);
        // Every refine node is wired the same way, and the expected log follows this array's
        // order.
        foreach (Node refine in new Node[] { SceneBuilder.AddNode<RefineByRelation>(g), SceneBuilder.AddNode<RefineDamageDealers>(g), SceneBuilder.AddNode<RefineHealers>(g), SceneBuilder.AddNode<RefineLowHealth>(g), SceneBuilder.AddNode<RefineSuperCharged>(g) })
        {
            SceneBuilder.Link(start, "Sync", refine, "Sync");
            SceneBuilder.Link(refine, "OnNotFound", Probe(g, refine.title), "Sync");
        }

        g.startGraph("Sync");

        Assert.Equal(new[] { "RefineByRelation@0", "RefineDamageDealers@0", "RefineHealers@0", "RefineLowHealth@0", "RefineSuperCharged@0" }, log);
    }

    [Fact]
    public void APanelNodeSyncsOnClosedOnceWhenItsPopupIsClosed()
    {
        SceneBuilder.Install(); // the background music the popup manager plays
        var popups = new GameObject("popups");
        // The popups object stays inactive while its child and manager are wired, and is activated
        // only once they are set.
        popups.SetActive(false);
        GameObject note = SceneBuilder.Child(popups, "note", typeof(Animator), typeof(PanelPopUpHelper));
        note.GetComponent<Animator>().clipEvents["OnClosing"] = "hide2";
        note.GetComponent<PanelPopUpHelper>().popUpId = "note";
        // The note panel starts hidden; the Panel node opens it.
        note.SetActive(false);
        PanelManager manager = popups.AddComponent<PanelManager>();
        manager.isMain = false;
        manager.fader = SceneBuilder.Child<FadeScreenAnimation>(popups, "fader");
        manager.fader.image = manager.fader.gameObject.AddComponent<UnityEngine.UI.Image>();
        popups.SetActive(true);
        Graph g = ScriptableObject.CreateInstance<Graph>();
        Start start = SceneBuilder.AddNode<Start>(g);
        Panel panel = SceneBuilder.AddNode<Panel>(g);
        panel.popUpId = "note";
        SceneBuilder.Link(start, "Sync", panel, "Sync");
        SceneBuilder.Link(panel, "OnOpenned", Probe(g, "opened"), "Sync");
        SceneBuilder.Link(panel, "OnClosed", Probe(g, "closed"), "Sync");
        Run(g);

        Host.Run(4);
        // The popup opens at frame 2, and nothing is logged as closed while it stays open.
        Assert.Equal(new[] { "opened@2" }, log);

        PanelManager.closeAllDialogs("note");
        Host.Run(3);
        // Closing the note by ID logs closed once, at frame 4, even though three frames run.
        Assert.Equal(new[] { "opened@2", "closed@4" }, log);
    }
}
