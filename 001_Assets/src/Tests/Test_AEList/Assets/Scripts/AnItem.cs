/*
 * Button that logs each click.
 */
using UnityEngine;
using ALTEVEL;

public class AnItem : Button 
{
	protected override void OnClick ()
	{
		base.OnClick ();

		Utils.print("click!");
	}

}
