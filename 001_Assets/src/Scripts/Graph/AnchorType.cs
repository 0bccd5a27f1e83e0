/// <summary>
/// Kinds an anchor can carry; an input whose FlowgraphInput gives no type uses Default.
/// </summary>
public enum AnchorType
{
    Default,
    Event,
    Function,
    String,
    Integer,
    Float,
    Bool,
    Array,
    Other
}
