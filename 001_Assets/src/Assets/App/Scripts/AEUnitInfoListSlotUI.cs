/*
 * Shows an equipment item's split icon, or hides the icon renderer when no item is given.
 */
using UnityEngine;
using Saga.Common;

public class AEUnitInfoListSlotUI : MonoBehaviour
{
    public SpriteRenderer icon;

    public void SetItem(EquippmentInfo item, int index)
    {
        icon.enabled = item != null;
        if (item != null)
            ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item.Icon, RewardItemType.Equippment));
    }
}
