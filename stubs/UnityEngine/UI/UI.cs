// Stand-in for UnityEngine.UI (uGUI), its RectTransform/Canvas and UnityEngine.Events:
// components keep the text, sprite, colour and values the code sets; Button.onClick and
// Toggle taps invoke their listeners. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (var a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		/// <summary>The place against the anchors, taken as the local position (the anchors at the parent's pivot).</summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta, anchorMin, anchorMax = Vector2.one, pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
		public Vector2 offsetMin
		{
			get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
			set { Vector2 d = value - offsetMin; sizeDelta = sizeDelta - d; anchoredPosition = anchoredPosition + new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y)); }
		}
		public Vector2 offsetMax
		{
			get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1 - pivot.x), anchoredPosition.y + sizeDelta.y * (1 - pivot.y)); }
			set { Vector2 d = value - offsetMax; sizeDelta = sizeDelta + d; anchoredPosition = anchoredPosition + new Vector2(d.x * pivot.x, d.y * pivot.y); }
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y); else sizeDelta = new Vector2(sizeDelta.x, size);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}

	public class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		float fill = 1;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		PerInstance<ButtonClickedEvent> click;
		public ButtonClickedEvent onClick { get { return click.Get(this); } }
		/// <summary>Host: a tap; onClick runs when the button is active and interactable.</summary>
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public bool isOn;
		PerInstance<UnityEvent> changed;
		public UnityEvent onValueChanged { get { return changed.Get(this); } }
		/// <summary>Host: a tap flips the toggle when it is active and interactable; onValueChanged runs.</summary>
		public void Press() { if (interactable && isActiveAndEnabled) { isOn = !isOn; onValueChanged.Invoke(); } }
	}

	public class InputField : Selectable
	{
		public string text = "";
		/// <summary>Host: typing replaces the text when the field is active and interactable.</summary>
		public void Type(string s) { if (interactable && isActiveAndEnabled) text = s ?? ""; }
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition = 1;
	}
}
