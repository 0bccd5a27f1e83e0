/*
 * Keeps one shared list of item ids with no duplicates; items are added by id or as
 * InventoryItemInfo, checked and removed by id, and ItemsCount counts the distinct ids.
 */
using System.Collections.Generic;

// Equipment received since the player last looked at it in the inventory (the red "new" marks).
public class NewEquipmentManager
{
    static NewEquipmentManager instance;
    public static NewEquipmentManager Instance
    {
        get
        {
            // Created on first use and kept in the static field from then on.
            if (instance == null) instance = new NewEquipmentManager();
            return instance;
        }
    }

    List<string> ids = new List<string>();

    public int ItemsCount { get { return ids.Count; } }

    public void AddEqupimentItems(params InventoryItemInfo[] items)
    {
        foreach (InventoryItemInfo item in items)
        {
            // Only items carrying equipment info are recorded.
            if (item != null && item.equippmentInfo != null) AddEqupimentIDs(new string[] { item.Id });
        }
    }

    public void AddEqupimentIDs(string[] itemIds)
    {
        foreach (string id in itemIds)
        {
            if (!ids.Contains(id)) ids.Add(id);
        }
    }

    public void RemoveEqupimentIDs(string[] itemIds)
    {
        // Removing an id that is not held changes nothing.
        foreach (string id in itemIds) ids.Remove(id);
    }

    public bool ContainsItem(InventoryItemInfo item)
    {
        return item != null && ContainsID(item.Id);
    }

    public bool ContainsID(string id)
    {
        return ids.Contains(id);
    }

    public void Clear()
    {
        ids.Clear();
    }
}
