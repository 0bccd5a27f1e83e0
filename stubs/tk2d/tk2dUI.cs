// Stand-in for 2D Toolkit (tk2d) UI: tk2dUIItem raises its events when the host presses,
// drags and lifts it (or SimulateClick); the manager, scrollable area, layout and mask keep
// the state the code reads.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
	class Handlers { public Action down, up, click, release; }
	PerInstance<Handlers> h;
	public event Action OnDown { add { h.Get(this).down += value; } remove { h.Get(this).down -= value; } }
	public event Action OnUp { add { h.Get(this).up += value; } remove { h.Get(this).up -= value; } }
	public event Action OnClick { add { h.Get(this).click += value; } remove { h.Get(this).click -= value; } }
	public event Action OnRelease { add { h.Get(this).release += value; } remove { h.Get(this).release -= value; } }
	public tk2dUITouch Touch;
	bool pressed;

	/// <summary>The nearest tk2dUIItem above this one.</summary>
	public tk2dUIItem ParentUIItem
	{
		get { for (var t = transform.parent; t != null; t = t.parent) { var i = t.GetComponent<tk2dUIItem>(); if (i != null) return i; } return null; }
	}

	static void Raise(Action a) { if (a != null) a(); }

	/// <summary>Host: a finger goes down on the item at a screen point (OnDown).</summary>
	public void Press(Vector2 screenPosition)
	{
		if (!enabled || !gameObject.activeInHierarchy || !tk2dUIManager.Instance.InputEnabled) return;
		Collider c = GetComponent<Collider>();
		Collider2D c2 = GetComponent<Collider2D>();
		if ((c != null && !c.enabled) || (c2 != null && !c2.enabled)) return;	// a disabled collider takes no raycast
		Touch.position = screenPosition;
		pressed = true;
		Raise(h.Get(this).down);
	}

	/// <summary>Host: the pressing finger moves to a screen point.</summary>
	public void Move(Vector2 screenPosition) { Touch.position = screenPosition; }

	/// <summary>Host: the finger is lifted over the item (OnUp, OnClick, OnRelease).</summary>
	public void Lift()
	{
		if (!pressed) return;
		pressed = false;
		Raise(h.Get(this).up);
		Raise(h.Get(this).click);
		Raise(h.Get(this).release);
	}

	/// <summary>The finger left the item while pressed (OnUp).</summary>
	public void Exit()
	{
		if (!pressed) return;
		pressed = false;
		Raise(h.Get(this).up);
	}

	/// <summary>The finger is lifted away from the item (OnRelease).</summary>
	public void Release() { pressed = false; Raise(h.Get(this).release); }

	/// <summary>A full tap: down, up, click, release.</summary>
	public void SimulateClick() { Press(Touch.position); Lift(); }
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	public static tk2dUIManager Instance
	{
		get { return instance != null ? instance : (instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>()); }
	}
	public bool InputEnabled = true;
	void Awake() { if (instance == null) instance = this; }
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1, 1);
	public void Build() { }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public tk2dUIItem backgroundUIItem;
	public float VisibleAreaLength = 1, ContentLength, Value;
	public void SetScrollPercentWithoutEvent(float percent) { Value = Mathf.Clamp01(percent); }
}

public class tk2dUILayout : MonoBehaviour
{
	class Handlers { public Action<Vector3, Vector3> reshape; }
	PerInstance<Handlers> h;
	public Vector3 bMin, bMax;
	public event Action<Vector3, Vector3> OnReshape { add { h.Get(this).reshape += value; } remove { h.Get(this).reshape -= value; } }
	public Vector3 GetMinBounds() { return bMin; }
	public Vector3 GetMaxBounds() { return bMax; }
	public void Reshape(Vector3 dMin, Vector3 dMax, bool updateChildren)
	{
		bMin += dMin; bMax += dMax;
		var r = h.Get(this).reshape;
		if (r != null) r(dMin, dMax);
	}
}
