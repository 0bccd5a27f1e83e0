/*
 * A pop-up progress bar looked up by the name "progressBar" through the main PanelManager,
 * returning null without one. setValue stores the ratio clamped to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingBar : PanelPopUpHelper {
	public Image slider;
	public Image overlay;
	public float newValue = 0.0f;

	public static UILoadingBar current
	{
		get
		{
			if (PanelManager.main != null) {
				return PanelManager.main.findPopUp("progressBar") as UILoadingBar;
			}
			return null;
		}
	}

	public void setValue(float ratio, bool immediate = true)
	{
		this.newValue = Mathf.Clamp01(ratio);
	}

	public override void Update()
	{
		// PingPong over twice the level time makes the overlay alpha rise from 0 to 1 and fall
		// back every second.
		overlay.color = new Color(
			overlay.color.r,
			overlay.color.g,
			overlay.color.b,
			Mathf.PingPong(Time.timeSinceLevelLoad * 2.0f, 1.0f)
		);
	}

	public override void show()
	{
		gameObject.SetActive(true);
	}

	public override void hide()
	{
		gameObject.SetActive(false);
	}
}
