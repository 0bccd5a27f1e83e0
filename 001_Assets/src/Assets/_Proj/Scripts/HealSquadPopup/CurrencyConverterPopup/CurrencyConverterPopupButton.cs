/*
 * Button on a converter row; a click forwards its action and the row index to
 * CurrencyConverterPopup.self.
 */
using UnityEngine;

public class CurrencyConverterPopupButton : ALTEVEL.Button
{
    public Action action;
    public enum Action
    {
        SelectOption,
        DismissPopup,

    }

    /// <summary>
    /// Stays -1 until SetItem assigns the row.
    /// </summary>
    public int index = -1;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void  OnClick()
    {
        base.OnClick();
        CurrencyConverterPopup.self.ButtonClick(action, index);
    }
}
