/*
 * Holds the item and NPC tables in one shared instance, reached through sharedInstance. The
 * by-name helpers know only "items": other names, and a null value on set, are ignored, and a get
 * for another name returns null.
 */
using Saga.Database;
using Saga.Database.Entities;

public class Cache
{
	public ItemList items = new ItemList();
	public NpcList npcs = new NpcList();

	private Cache()
	{
	}
	
	public static readonly Cache sharedInstance = new Cache();
	#region Helpers
	public void setTableWithName(string name, object value)
	{
		if (name == "items" && value != null)
		{
			ItemList itms = value as ItemList;
			items = itms;
		}
	}
	
	public T getTableWithName<T>(string name) where T : class, new()
	{	
		if (name == "items")
		{
			return items as T;
		}
		
		return null;
	}
	#endregion
}
