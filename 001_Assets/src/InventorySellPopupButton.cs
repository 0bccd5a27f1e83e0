/*
 * Binds one button to one Action of the sell popup: a click passes that Action to
 * InventorySellPopUp.self.Clicked. The Ok button also publishes itself through the static bt_sell
 * field while it exists.
 */
using UnityEngine;
using ALTEVEL;

public class InventorySellPopupButton : Button
{
	public InventorySellPopUp.Action action;

	public static InventorySellPopupButton bt_sell;

	protected override void Awake() {
		base.Awake();
		if( action == InventorySellPopUp.Action.Ok ) {
			bt_sell = this;
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if( action == InventorySellPopUp.Action.Ok ) {
			bt_sell = null;
		}
	}

	protected override void OnClick() {
		base.OnClick();
		// Needs a live popup, because self is null until the popup's Awake runs.
		InventorySellPopUp.self.Clicked(action);
	}

	protected override void OnToogleActive(bool active) {
		base.OnToogleActive(active);
		GetComponent<Collider2D>().enabled = active;
		// A disabled button stops taking clicks and fades its sprite and first child's label to
		// 75% alpha.
		rend2.color = active ? Color.white : new Color(1,1,1,0.75f);
		if( trans.childCount != 0 )
			trans.GetChild(0).GetComponent<TMPro.TextMeshPro>().color = active ? Color.white : new Color(1,1,1,0.75f);
	}

}
