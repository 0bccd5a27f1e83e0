/*
 * On click, makes the linked TestReusableScrollView reroll its horizontal item count.
 */
using UnityEngine;
using ALTEVEL;

public class TestReusableScrollViewButton : Button 
{

	public TestReusableScrollView main;

	protected override void OnClick ()
	{
		base.OnClick ();

		main.Click();

	}
}
