/// <summary>
/// A list of InventoryItemSellInfo entries, adding nothing to List.
/// </summary>
public class InventoryItemSellInfoList : System.Collections.Generic.List<InventoryItemSellInfo>
{
}
