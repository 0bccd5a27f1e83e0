/// <summary>
/// One sell entry: an item id, how many to sell, and whether it is in the vault.
/// </summary>
public class InventoryItemSellInfo
{
    public string itemId;
    public int count;
    public bool inVault;

    public InventoryItemSellInfo(string itemId, int count, bool inVault)
    {
        this.itemId = itemId;
        this.count = count;
        this.inVault = inVault;
    }
}
