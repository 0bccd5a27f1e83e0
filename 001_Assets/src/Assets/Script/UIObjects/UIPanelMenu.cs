using UnityEngine;
using UnityEngine.UI;
using ALTEVEL;
using AE.Event;
using AE.NestedScrollRect;
using AE.Popup;

public class UIPanelMenu : PanelDialog {
    public Button buttonFacebookLogin;

    public override void OnOpenned() {
        base.OnOpenned();
    }
}
