using UnityEngine;

public partial class ITouchable2D
{
	/// <summary>A touch that begins over this collider, or moves/ends after one did; p is its world point.</summary>
	protected bool GetTouch_Mobile(ref Vector2 p, ref TouchPhase phase, Touch t)
	{
		if (Camera.main == null) return false;
		Vector2 world = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, CameraZ));
		if (t.phase == TouchPhase.Began)
		{
			if (!GetComponent<Collider2D>().OverlapPoint(world)) return false;
			mb_pressed = true;
			touchId = t.fingerId;
			mb_pressed_vector = world;
		}
		else if (!mb_pressed || t.fingerId != touchId) return false;
		else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) mb_pressed = false;
		mb_delta = (Vector3)(world - (Vector2)lastTouchPosition);
		lastTouchPosition = world;
		p = world;
		phase = t.phase == TouchPhase.Canceled ? TouchPhase.Ended : t.phase;
		return true;
	}
}
