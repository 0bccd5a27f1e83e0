/*
 * Dialog panel holding one button field; opening it only runs the base open handling.
 */
using UnityEngine;
using UnityEngine.UI;
using ALTEVEL;
using Button = UnityEngine.UI.Button;

public class UIPanelMenu : PanelDialog {
    public Button buttonFacebookLogin;

    public override void OnOpenned() {
        base.OnOpenned();
    }
}
