/// <summary>
/// On click, sends its Go or Cancel action to the current TeleportBackPopup.
/// </summary>
public class TeleportBackPopupButton : ALTEVEL.Button {

	public enum Action {
		Go,
		Cancel
	}

	public Action action;

	protected override void OnClick(){
		base.OnClick();
		TeleportBackPopup.self.ButtonClick(action);
	}
}
