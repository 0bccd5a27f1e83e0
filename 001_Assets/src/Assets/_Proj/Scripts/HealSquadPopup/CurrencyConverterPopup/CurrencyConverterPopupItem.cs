/*
 * Fills one row of the converter list from a ConvertPack.
 */
using UnityEngine;
using TMPro;


public class CurrencyConverterPopupItem : MonoBehaviour
{
    public TextMeshPro lb_title, lb_desc1, lb_desc2;
    public TextMeshPro lb_price;
    public tk2dBaseSprite icon;

    public CurrencyConverterPopupButton bt_buy;


    /// <summary>
    /// The index is stored on the buy button even for a null pack. Labels and icon change only when
    /// a pack is given, so placeholder rows keep their earlier content.
    /// </summary>
    public void SetItem(ConvertPack pack, int index)
    {
        bt_buy.index = index;
        if (pack != null)
        {
            lb_title.text = pack.CoinsCount + " " + LocalLang.findTextWithStringId(pack.TitleId);
            lb_desc1.text = LocalLang.findTextWithStringId(pack.DescriptionId);
            lb_desc2.gameObject.SetActive(false);
            lb_price.text = pack.Cost.ToString();
            icon.SetSprite(pack.Icon);
        }
    }
}
