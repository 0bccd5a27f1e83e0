/**
 * SliderWithImage.cs
 **/
using UnityEngine;
using UnityEngine.UI;

public class SliderWithImage : MonoBehaviour
{
	public Image image;
	public bool animate = false;
	public float maxValue = 1.0f;
	public float actualValue = 1.0f;
	public float speed = 1.0f;

	/// <summary>
	/// ratio is actualValue over maxValue clamped to 0..1, e.g. 30 of 120 gives 0.25; dirty marks a
	/// fill value not yet written to the image.
	/// </summary>
	private float ratio = 1.0f;
	private bool dirty = true;

	private void Awake()
	{
		// Applies the inspector values here so that the first FixedUpdate already shows the right
		// fill.
		this.setValue(this.actualValue, this.maxValue);
	}

	public void setMaxValue(float aMaxValue)
	{
		this.maxValue = aMaxValue;
		this.ratio = Mathf.Clamp01(this.actualValue / this.maxValue);
		this.dirty = true;
	}

	public void setValue(float aActualValue)
	{
		this.actualValue = aActualValue;
		this.ratio = Mathf.Clamp01(this.actualValue / this.maxValue);
		this.dirty = true;
	}

	public void setValue(float aActualValue, float aMaxValue)
	{
		this.maxValue = aMaxValue;
		this.actualValue = aActualValue;
		this.ratio = Mathf.Clamp01(this.actualValue / this.maxValue);
		this.dirty = true;
	}

	void FixedUpdate()
	{
		if (animate) {
			if (image) {
				// In animate mode the fill closes a share of the remaining gap each tick, equal to
				// unscaled delta time times speed, so it slows as it nears ratio. This mode
				// ignores dirty.
				image.fillAmount = Mathf.Lerp(image.fillAmount, ratio, Time.unscaledDeltaTime * speed);
			}
		} else {
			if (dirty) {
				if (image) {
					image.fillAmount = ratio;
				}
				dirty = false;
			}
		}
	}
}
