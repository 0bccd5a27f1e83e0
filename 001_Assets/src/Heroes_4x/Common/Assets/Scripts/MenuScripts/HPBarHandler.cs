/*
 * Drives an Image fill as a bar in which an Ammount of 0 is full and 1 is empty, storing the
 * inverse as the fill fraction. AnimateProgress runs a coroutine that eases Ammount between two
 * values with SmoothStep, calling the start and end delegates around the animation.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

using ALTEVEL;

public class HPBarHandler : MonoBehaviour {
	public Image mask;

	public voidEmpty del_OnStartAnimProgress;
	public voidEmpty del_OnEndAnimProgress;

	[Range(0,1)] public float initialAmmount = 1.0f;
	private float ammount;

	/// <summary>
	/// 0.0f - means full bar
	/// 1.0f - means empty bar
	/// </summary>
	public float Ammount {
		get {
			return 1.0f - ammount;
		}
		// For example, setting 0.25 stores and fills 0.75, and the getter returns 0.25; values
		// outside 0 to 1 are clamped first.
		set {
			ammount = 1.0f - Mathf.Clamp01(value);
			mask.fillAmount = ammount;
		}
	}

	void Awake () {
		Ammount = initialAmmount;
	}

	private IEnumerator animateValue(float v1, float v2, float time){
		float step = 0.0f;
		if (del_OnStartAnimProgress != null)
			del_OnStartAnimProgress ();
		while (step != time) {
			step = Mathf.Clamp (step + Time.deltaTime, 0.0f, time);
			Ammount = Mathf.SmoothStep (v1, v2, step / time);
			yield return new WaitForEndOfFrame ();
		}
		if (del_OnEndAnimProgress != null)
			del_OnEndAnimProgress ();
	}
	public void AnimateProgress(float to, float time){
		if (gameObject.activeSelf) {
			// A zero time becomes 0.001 s so that step / time stays defined; the clamp lets step
			// reach exactly time, which ends the loop.
			StartCoroutine (animateValue (this.Ammount, to, time == 0.0f ? 0.001f : time));
		}
	}
	public void AnimateProgress(float from, float to, float time){
		if (gameObject.activeSelf) {
			StartCoroutine (animateValue (from, to, time == 0.0f ? 0.001f : time));
		}
	}

}
