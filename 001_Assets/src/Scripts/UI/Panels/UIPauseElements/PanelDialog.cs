/*
 * Adds to the base popup an optional analytics screen event on opening, named by overridePopupName
 * or else popUpId. It also adds the canAutoClose flag that PanelManager checks before replacing
 * this dialog with another.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelDialog : PanelPopUpHelper
{
	[HideInInspector]
	public List<Button> buttons;
	public bool willSendAnalitic = false;

	public bool canAutoClose = true;

	public string overridePopupName = string.Empty;

	public override void OnOpenned()
	{
		base.OnOpenned();
		if (this.willSendAnalitic)
		{
			GoogleAnaliticsComponent.Instance.LogScreen((string.IsNullOrEmpty(this.overridePopupName)) ? this.popUpId : this.overridePopupName);
		}
	}
}
