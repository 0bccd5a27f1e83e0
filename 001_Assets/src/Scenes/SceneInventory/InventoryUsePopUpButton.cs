/*
 * Forwards its Inspector-chosen action to the use popup through InventoryUsePopUp.self.
 */
using ALTEVEL;

public class InventoryUsePopUpButton : ALTEVEL.Button
{
    public InventoryUsePopUp.Action action;

    protected override void OnClick()
    {
        base.OnClick();
        InventoryUsePopUp.self.ButtonClick(action);
    }
}
