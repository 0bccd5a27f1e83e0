/// <summary>
/// Another PanelDialog subtype with no members of its own; its type alone distinguishes it.
/// </summary>
public class UIPanelNetworkError : PanelDialog {
}
