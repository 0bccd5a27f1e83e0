/*
 * Eases the load bar's fill toward the last value given to setValue, and reset clears it and
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadPanelProgressBar : MonoBehaviour
{
	public Image imageSlider;
	public CanvasGroup group;

	public float timeToWait = 1.0f;
	
	private float newValue;
	
	public void setValue(float value)
	{
		newValue = value;
	}
	
	void Start()
	{
		imageSlider.fillAmount = 0.0f;
		newValue = 0.0f;
	}
	
	void Update()
	{
		// The lerp factor is twice the unscaled frame time, so at 60 fps each frame closes about
		// 3% of the remaining gap.
		imageSlider.fillAmount = Mathf.Lerp(imageSlider.fillAmount, newValue, Time.unscaledDeltaTime * 2.0f);
	}

	public void reset()
	{
		imageSlider.fillAmount = 0.0f;
		newValue = 0.0f;

		this.gameObject.SetActive(false);
	}
}
