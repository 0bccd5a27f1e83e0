/// <summary>
/// A PanelDialog subtype that adds no members; only its type sets it apart.
/// </summary>
public class UIPanelMatchmakingConnectionLost : PanelDialog {
}
