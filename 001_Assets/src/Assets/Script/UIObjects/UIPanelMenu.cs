using UnityEngine;
using UnityEngine.UI;
using ALTEVEL;

public class UIPanelMenu : PanelDialog {
    public Button buttonFacebookLogin;

    public override void OnOpenned() {
        base.OnOpenned();
    }
}
