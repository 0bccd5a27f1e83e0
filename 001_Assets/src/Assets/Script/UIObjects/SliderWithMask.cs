/**
 * SliderWithMask.cs
 **/
using UnityEngine;
using UnityEngine.UI;

public class SliderWithMask : MonoBehaviour
{
	public Image mask;

	public float maxValue = 1.0f;
	public float actualValue = 1.0f;

	private float ratio = 1.0f;
	/// <summary>
	/// The mask's size at Awake counts as the full bar, and every later width is a share of it.
	/// </summary>
	private Vector2 originalSizeDelta;
	private RectTransform rectTransform; 
	private bool dirty = true;

	private void Awake()
	{
		// mask must be assigned before Awake, because its RectTransform and starting size are read
		// here.
		this.rectTransform = mask.GetComponent<RectTransform>();
		this.originalSizeDelta = this.rectTransform.sizeDelta;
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
		if (dirty) {
			// Sets the mask's width to ratio times the full width, e.g. 200 wide at ratio 0.4
			// gives 80. This happens only after a setter has marked a change.
			this.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalSizeDelta.x * ratio);
			dirty = false;
		}
	}
}
