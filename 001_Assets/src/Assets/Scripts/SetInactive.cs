/*
 * Turns its GameObject off delay seconds after each enable, resetting any pending timer.
 */
using UnityEngine;

public class SetInactive : MonoBehaviour {
	public float delay = 1f;

	void OnEnable() {
		CancelInvoke ("deactivate");
		Invoke ("deactivate", delay);
	}

	void deactivate() {
		gameObject.SetActive (false);
	}
}
