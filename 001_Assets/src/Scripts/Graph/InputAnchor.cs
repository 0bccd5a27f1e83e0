using System;
using UnityEngine;

[Serializable]
public class InputAnchor : Anchor
{
    public OutputAnchor linkedOutput;

    public override void init()
    {
        base.init();
        IsInput = true;
        IsOutput = false;
        var fgIn = getFlowgraphInput();
        anchorType = fgIn != null ? fgIn.Type : AnchorType.Default;
    }

    /// <summary>
    /// Calls the parent node's method named as this input.
    /// </summary>
    public void Sync()
    {
        parentNode.SyncFrom(title);
    }

    /// <summary>
    /// The linked output's value; unlinked, this input's Value, or else the graph value of its title.
    /// </summary>
    public object getValue()
    {
        if (linkedOutput != null)
            return linkedOutput.getValue();
        if (Value != null)
            return Value;
        if (parentNode != null && parentNode.graph != null)
            return parentNode.graph.getDataValue(title);
        return null;
    }
}
