using UnityEngine.UI;

// The battle's inventory pop-up: one UIPanelInventoryItem per item, and a close button
public class UIPanelInventory : PanelDialog
{
    public UISpawner spawnerPanelsItems;
    public Button buttonClose;

    // the battle's items that have a skill to use
    public override void OnOpenned()
    {
        base.OnOpenned();
        // Clearing first keeps a reopened pop-up from listing each item twice.
        spawnerPanelsItems.clear();
        foreach (InventoryItemInfo item in BattlePotionsHandler.self.items)
        {
            // Items with no skill, or with none left, get no row.
            if (item.skillInfo != null && item.itemCount > 0) spawnerPanelsItems.spawn<UIPanelInventoryItem>(true).init(item);
        }
    }
}
