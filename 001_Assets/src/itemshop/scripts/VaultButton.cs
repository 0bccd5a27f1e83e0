/*
 * A button of the vault screen whose click forwards its action to SceneVault.self. Every awake
 * button joins a static list, so GetByAction can find one by its action; it returns null when none
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class VaultButton : ALTEVEL.Button {

	public enum Action {
		ShowItemsCategory1,
		ShowItemsCategory2,
		ShowItemsCategory3,
		ShowItemsCategory4,
		MoveItem,
		SellItem,
		BreakItem,
		AddSlots,
	}

	public Action action;

	static List<VaultButton> bts = new List<VaultButton>();

	public static VaultButton GetByAction(Action action) {
		return bts.Find(obj => obj.action == action);
	}

	protected override void Awake() {
		base.Awake();
		bts.Add(this);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		bts.Remove(this);
	}

	protected override void OnClick() {
		base.OnClick();
		SceneVault.self.ButtonClick(action);
	}
}
