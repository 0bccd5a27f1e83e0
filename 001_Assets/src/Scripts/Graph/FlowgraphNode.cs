/*
 * Attribute that gives a node class its title and, optionally, a colour as a hex string; a class
 * carries at most one.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class FlowgraphNode : Attribute
{
    public FlowgraphNode(string title)
    {
        Title = title;
    }

    public FlowgraphNode(string title, string hexColor)
    {
        Title = title;
        HexColor = hexColor;
    }

    public string Title { get; private set; }

    public string HexColor { get; private set; }
}
