/*
 * Attribute that declares a named input anchor on a node class; a class may carry several. Type
 * stays Default unless given, and InputAnchor takes its type from it.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class FlowgraphInput : Attribute
{
    public FlowgraphInput(string title)
    {
        Title = title;
    }

    public FlowgraphInput(string title, AnchorType type)
    {
        Title = title;
        Type = type;
    }

    public string Title { get; private set; }

    public AnchorType Type { get; set; }
}
