/*
 * On click, runs the base handling and then passes Dismiss or GoShop to the live missing-materials
 * popup.
 */
using UnityEngine;

public class BlacksmithPopupNoEssencesButton : ALTEVEL.Button {
	public enum Action{
		Dismiss,
		GoShop
	}
	public Action action;

	protected override void OnClick ()
	{
		base.OnClick ();
		BlacksmithPopupNoEssences.self.ButtonClick (action);

	}
}
