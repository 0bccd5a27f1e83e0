/*
 * Animates the object's local scale toward newScale over a set time, linearly in time, then can
 * remove itself. The start is the scale captured at Start or when the component was added.
 */
using UnityEngine;

public class ScaleAnimation : MonoBehaviour {

	private float timeElapsed = 0;
	public float timeTotal = 0.5f;
	public bool autoRemove = false;
	public Vector3 newScale;

	private bool animating = false;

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
			// Slerp blends direction and length separately, so the path can differ from a straight
			// Lerp when the two scales point differently.
			transform.localScale = Vector3.Slerp(originalScale, newScale, par);

			if(par == 1) {
				animating = false;
				timeElapsed = 0;

				if(autoRemove) {
					Destroy(this);
				}
			}
		}
	}

	public void startAnimation(float time, Vector3 scale, bool remove = false) {
		timeElapsed = 0;
		timeTotal = time;
		newScale = scale;
		autoRemove = remove;
		animating = true;
	}

	public static ScaleAnimation CreateOrAdd(GameObject go, float time, Vector3 scale, bool remove = false) {
		ScaleAnimation anim = go.GetComponent<ScaleAnimation>();
		if(anim == null) {
			anim = go.AddComponent<ScaleAnimation>();
			// Only a new component captures the current scale. A reused one starts again from the
			// scale captured earlier, not from where the last run ended.
			anim.originalScale = anim.transform.localScale;
		}
		anim.startAnimation(time, scale, remove);
		
		return anim;
	}
}
