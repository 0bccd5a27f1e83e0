using UnityEngine.UI;

// The battle's inventory pop-up: one UIPanelInventoryItem per item, and a close button
public class UIPanelInventory : PanelDialog
{
    public UISpawner spawnerPanelsItems;
    public Button buttonClose;
}
