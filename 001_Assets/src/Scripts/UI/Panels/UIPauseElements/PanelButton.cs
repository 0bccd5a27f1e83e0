/*
 * Turns a Button into a popup button. On click it plays a sound, finds the nearest
 * PanelPopUpHelper on this object or its parents, hides that popup when close is set, and then
 * reports result to it. Other scripts change close and result at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PanelButton : MonoBehaviour
{
	public DialogResult result = DialogResult.Ok;
	public bool close = true;
	void Awake()
	{
		Button button = GetComponent<Button>();
		button.onClick.AddListener(delegate () { handleButton(button) ; } );
	}

	private void handleButton(Button button)
	{
		SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "menu_click_1");
		PanelPopUpHelper popup = GetComponentInParent<PanelPopUpHelper>();
		if (popup)
		{
			if (close)
			{
				popup.hideDialog();
			}
			popup.callPanelOnResult(result);
		}
		else
		{
			Debug.LogError("Panel in parents not found!");
		}
	}
}
