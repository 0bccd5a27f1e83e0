/*
 * Gives the object's scale a brief bounce. Over the set time, x and y grow by up to delta and
 * return to the rest scale captured at Start or on add.
 */
using UnityEngine;

public class PopUpAnimation : MonoBehaviour {

	private float timeElapsed = 0;
	public float timeTotal = 0.5f;
	public bool autoRemove = false;

	private bool animating = false;

	float delta = 0.2f;
	Vector3 originalScale;

	// Use this for initialization
	void Start () {
		originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if(animating) {
			timeElapsed += Time.deltaTime;

			float par = Mathf.Clamp01(timeElapsed/timeTotal);		
			par = Mathf.SmoothStep(0f, 1f, par);
			
			// sin(par*PI) goes from 0 up to 1 and back to 0. With delta 0.2, par 0.5 adds 0.2 and
			// par 1 adds nothing.
			float scale_now = 0f + Mathf.Sin(par * Mathf.PI) * delta;

			transform.localScale = originalScale + new Vector3(scale_now, scale_now, 0);

			if(par == 1) {
				animating = false;
				timeElapsed = 0;

				if(autoRemove) {
					GameObject.Destroy (this);
				}
			}
		}
	}

	public void startAnimation(float time, bool remove = false) {
		timeElapsed = 0;
		timeTotal = time;
		autoRemove = remove;
		animating = true;
	}

	public static PopUpAnimation CreateOrAdd(GameObject go, float time, bool remove = false) {
		PopUpAnimation anim = go.GetComponent<PopUpAnimation>();
		if(anim == null) {
			anim = go.AddComponent<PopUpAnimation>();
			// Only a newly added component takes the current scale as its rest scale; a reused one
			// keeps the one it captured before.
			anim.originalScale = anim.transform.localScale;
		}

		anim.startAnimation(time, remove);

		return anim;
	}

}
