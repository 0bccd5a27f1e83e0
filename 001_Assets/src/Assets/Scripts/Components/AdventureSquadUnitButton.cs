/*
 * Forwards single, double and long clicks, each tagged with this button's action, to the assigned
 * squad unit after the base handling.
 */
using UnityEngine;

public class AdventureSquadUnitButton : ALTEVEL.Button 
{
	public enum Action 
	{
		ShowPotionsOrUnitInfo
	}
	
	public AdventureSquadUnit sunit;
	public Action action;
	
	protected override void OnClick ()
	{
		base.OnClick ();
		sunit.ButtonClick ( action );
	}
	protected override void OnDoubleClick ()
	{
		base.OnDoubleClick ();
		sunit.ButtonDoubleClick ( action );
	}
	protected override void OnLongClick ()
	{
		base.OnLongClick ();
		sunit.ButtonLongClick ( action );
	}
}
