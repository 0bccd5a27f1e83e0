using UnityEngine;

// One item of the battle's inventory pop-up
public class UIPanelInventoryItem : MonoBehaviour
{
    public InventoryItemInfo item;
    public UIInventoryItemHelper helperItem;

    public void init(InventoryItemInfo value)
    {
        item = value;
        // The row's object takes the item's ID as its name, so the tap command can find a row by
        // that ID.
        name = item.itemID;
        helperItem.init(SpriteManager.Consumables.findSpriteByName(item.icon), item.itemCount, item.rarity);
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnPushed);
    }

    // the item becomes the selected one; the battle marks its targets
    public void OnPushed()
    {
        BattleController.Instance.SelectItem(item);
    }
}
