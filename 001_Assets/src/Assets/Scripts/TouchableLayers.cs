/// <summary>
/// Names four input layers: battle, game controller, user interface and overlay.
/// </summary>
public enum TouchableLayers
{
	Battle,
	GameController,
	UserInterface,
	Overlay
}
