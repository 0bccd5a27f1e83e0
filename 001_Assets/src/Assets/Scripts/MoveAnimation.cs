/*
 * Moves its GameObject from one position to another over a set time with smoothstep easing.
 * CreateOrAdd reuses or adds the component and starts it, and Update advances the move each frame.
 * On arrival it fires OnFinishedEvent once, clears its handlers, and can destroy the component.
 */
using UnityEngine;

public class MoveAnimation : MonoBehaviour {

	private float timeElapsed = 0;
	public float timeTotal = 0.5f;
	public bool autoRemove = false;

	private bool animating = false;
	private Vector3 p0;
	private Vector3 p1;

	public delegate void OnFinishedDelegate(GameObject go);
	public event OnFinishedDelegate OnFinishedEvent;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(animating) {
			timeElapsed += Time.deltaTime;

			// SmoothStep clamps its input, so par is exactly 1 once the elapsed time passes
			// timeTotal. For example, 0.25s of 0.5s gives 0.5.
			float par = Mathf.Clamp01(Mathf.SmoothStep(0f, 1f, timeElapsed/timeTotal));		
			transform.position = Vector3.Lerp(p0, p1, par);

			if(par == 1) {
				animating = false;
				timeElapsed = 0;

				if(OnFinishedEvent != null) {
					OnFinishedEvent(gameObject);
				}
				// Handlers are dropped after firing, so each new move needs fresh subscriptions.
				OnFinishedEvent = null;

				if(autoRemove) {
					Destroy(this);
				}
			}
		}
	}

	/// <summary>
	/// Calling this during a move restarts the timer from the given start point.
	/// </summary>
	public void startAnimation(Vector3 a, Vector3 b, float time, bool remove = false) {
		timeElapsed = 0;
		timeTotal = time;
		autoRemove = remove;
		animating = true;
		
		p0 = a;
		p1 = b;
	}

	public static MoveAnimation CreateOrAdd(GameObject go, Vector3 a, Vector3 b, float time, bool remove = false) {
		MoveAnimation anim = go.GetComponent<MoveAnimation>();
		if(anim == null) {
			anim = go.AddComponent<MoveAnimation>();
		}

		anim.startAnimation(a, b, time, remove);

		return anim;
	}

	public static MoveAnimation CreateOrAdd(GameObject go, Vector3 b, float time, bool remove = false) {
		MoveAnimation anim = go.GetComponent<MoveAnimation>();
		if(anim == null) {
			anim = go.AddComponent<MoveAnimation>();
		}
		// This overload starts from the object's current position.
		Vector3 a = anim.transform.position;
		anim.startAnimation(a, b, time, remove);
		
		return anim;
	}

}
