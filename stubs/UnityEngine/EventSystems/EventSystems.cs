// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces, event data, and
// ExecuteEvents.Execute, which calls the handlers of the target object's components.
using UnityEngine;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position, delta;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public class EventSystem : Behaviour
	{
		static EventSystem cur;
		public static EventSystem current { get { return cur ?? (cur = new GameObject("EventSystem").AddComponent<EventSystem>()); } set { cur = value; } }
		/// <summary>Set by the host while a pointer is over a uGUI object.</summary>
		public GameObject pointerOver;
		public void SetSelectedGameObject(GameObject go) { }
		public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.activeInHierarchy; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>Calls the function on each active component of the target that implements T; true if one did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
		{
			if (target == null) return false;
			bool any = false;
			foreach (var c in target.GetComponents<Component>())
			{
				if (!(c is T)) continue;
				var b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled) continue;
				functor((T)(object)c, eventData);
				any = true;
			}
			return any;
		}
	}
}
