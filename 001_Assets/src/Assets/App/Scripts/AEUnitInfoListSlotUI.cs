using UnityEngine;
using Saga.Common;

public class AEUnitInfoListSlotUI : MonoBehaviour
{
    public SpriteRenderer icon;

    EquippmentInfo item;
    int index = -1;

    public EquippmentInfo Item { get { return item; } }

    public void SetItem(EquippmentInfo item, int index)
    {
        this.item = item;
        this.index = index;
        icon.enabled = item != null;
        if (item != null)
            ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item.Icon, RewardItemType.Equippment));
    }
}
