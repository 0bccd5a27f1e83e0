/*
 * Scales sprite bars along x by the ratio of actualValue to maximumValue. bar eases toward the
 * ratio each fixed step when smooth is on. bar2 jumps straight to it at Start and whenever
 * setActualValue runs.
 */
using UnityEngine;

public class SlideBar : MonoBehaviour {

	public SpriteRenderer bar;
	public SpriteRenderer bar2;

	public float maximumValue = 1f;
	public float actualValue = 1f;

	public float scale = 1;

	public bool smooth = true;

	public float ratio {
		// Max avoids dividing by zero, and clamping makes 150 of 100 show full and negative values
		// show empty.
		get { return Mathf.Clamp01(actualValue / Mathf.Max(0.00001f, maximumValue)); }
	}

	// Use this for initialization
	void Start () {
		if(bar != null) {
			// The bar's x scale at Start counts as full width: scale 2 with ratio 0.5 gives x 1.
			scale = bar.transform.localScale.x;
			updateValue();
			if(bar2) {
				bar2.transform.localScale = new Vector3(scale * ratio, bar2.transform.localScale.y, bar2.transform.localScale.z);
			}
		}
	}

	void FixedUpdate() {
		updateValue();
	}
	
	public void setMaximumValue(float aValue) {
		// bar2 is not resized here; it follows the new maximum only on the next setActualValue.
		this.maximumValue = aValue;
	}

	public void setActualValue(float aValue) {
		this.actualValue = aValue;
		if(bar2) {
			bar2.transform.localScale = new Vector3(scale * ratio, bar2.transform.localScale.y, bar2.transform.localScale.z);
		}
	}

	public void updateValue() {
		if(bar != null) {
			if(smooth) {
				// Each step moves a deltaTime*2 share of the remaining gap.
				bar.transform.localScale = Vector3.Lerp (bar.transform.localScale, new Vector3 (scale * ratio, bar.transform.localScale.y, bar.transform.localScale.z), Time.deltaTime * 2);
			} else {
				bar.transform.localScale = new Vector3 (scale * ratio, bar.transform.localScale.y, bar.transform.localScale.z);
			}
		}
	}
}
