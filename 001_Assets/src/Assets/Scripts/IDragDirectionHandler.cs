/*
 * Event-system handler that is told in which direction a drag went.
 */
using UnityEngine.EventSystems;

public interface IDragDirectionHandler : IEventSystemHandler
{
	void OnDraggedInDirection(DragDirection direction);
}
