/*
 * Forwards clicks to the nearest MercenariesUIItem ancestor, which Awake finds once by walking up
 * from the parent; the search stops at the first match or at the root.
 */
using UnityEngine;

public class MercenariesUIItemButton : ALTEVEL.Button {
	
	#region Class members
	public enum Action
	{
		Hire,
		HireMaxLvl,
		UnitInfo,
	}
	
	public Action action;
	
	MercenariesUIItem itemUI;
	#endregion Class members

	#region MonoBehaviour

	protected override void Awake ()
	{
		base.Awake ();
		
		Transform parent = trans;

		while((parent = parent.parent) != null && itemUI == null) {
			
			itemUI = parent.GetComponent<MercenariesUIItem>();
		}
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		
		itemUI.ButtonClick (action);
	}
	#endregion MonoBehaviour
}
