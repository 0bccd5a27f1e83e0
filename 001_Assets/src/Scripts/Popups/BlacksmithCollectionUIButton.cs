/*
 * The craft button of a collection slot: it hides its glow on Awake and calls the linked slot's
 * Craft on click.
 */
using UnityEngine;

public class BlacksmithCollectionUIButton : ALTEVEL.Button {
	public BlacksmithCollectionUI itemUI;
	public tk2dBaseSprite glow;

	protected override void Awake ()
	{
		base.Awake ();
		glow.gameObject.SetActive (false);
	}


	protected override void OnClick ()
	{
		base.OnClick ();
		itemUI.Craft ();
	}
}
