using UnityEngine;

// One item of the battle's inventory pop-up
public class UIPanelInventoryItem : MonoBehaviour
{
    public InventoryItemInfo item;
    public UIInventoryItemHelper helperItem;
}
