/*
 * Output side of a link between nodes: it keeps the input anchors it feeds, passes a sync on to
 * each of them, and reads its value from the parent node using its own title.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class OutputAnchor : Anchor
{
    private void OnEnable()
    {
        init();
    }

    public InputAnchor[] linkedInputs;

    public override void init()
    {
        base.init();
        if (linkedInputs == null)
        {
            linkedInputs = new InputAnchor[0];
        }
        IsInput = false;
        IsOutput = true;
        // Uses the Type of the attribute from getFlowgraphOutput() when there is one, and Default
        // otherwise.
        var fgOut = getFlowgraphOutput();
        anchorType = fgOut != null ? fgOut.Type : AnchorType.Default;
    }

    public void Sync()
    {
        foreach (InputAnchor i in linkedInputs)
        {
            i.Sync();
        }

    }

    public void addInput(InputAnchor i)
    {
        // The array is rebuilt on every add; duplicates are not checked, so an input linked twice
        // is synced twice.
        List<InputAnchor> ol = new List<InputAnchor>(linkedInputs);
        ol.Add(i);
        linkedInputs = ol.ToArray();
    }

    public void removeInput(InputAnchor i)
    {
        List<InputAnchor> ol = new List<InputAnchor>(linkedInputs);
        ol.Remove(i);
        linkedInputs = ol.ToArray();
    }

    public object getValue()
    {
        if (parentNode != null)
        {
            return parentNode.getValue(title);
        }
        else
        {
            return null;
        }
    }
}
