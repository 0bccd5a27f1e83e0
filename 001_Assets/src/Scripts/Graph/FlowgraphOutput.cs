/*
 * Attribute that declares a named output anchor on a node class; a class may carry several, each
 * with an optional AnchorType.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class FlowgraphOutput : Attribute
{
    public FlowgraphOutput(string title)
    {
        Title = title;
    }

    public FlowgraphOutput(string title, AnchorType type)
    {
        Title = title;
        Type = type;
    }

    public string Title { get; private set; }

    public AnchorType Type { get; set; }
}
