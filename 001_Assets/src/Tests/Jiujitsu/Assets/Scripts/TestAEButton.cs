/*
 * Keeps every live TestAEButton in a static list, so a click highlights only the clicked button.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;

public class TestAEButton : Button
{

	static List<TestAEButton> bts = new List<TestAEButton>();

	#region Callback

	protected override void Awake ()
	{
		base.Awake ();

		// Registered on Awake and removed on OnDestroy, so the list holds only live buttons.
		bts.Add(this);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		bts.Remove(this);
	}

	protected override void OnClick ()
	{
		base.OnClick ();

		foreach(TestAEButton t in bts)
		{
			// Inactive buttons keep their current highlight.
			if(t.Active) t.Highlighted = t == this;
		}

	}

	#endregion
}
