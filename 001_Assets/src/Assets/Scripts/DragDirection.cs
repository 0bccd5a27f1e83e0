/// <summary>
/// No direction, the four sides and the four diagonals of a drag.
/// </summary>
public enum DragDirection
{
	None,
	Top,
	Bottom,
	Left,
	Right,
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight
}
