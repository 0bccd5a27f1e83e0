/*
 * Declares the shape of the server's player-inventory answer: an item list under "items" and the
 * inventory size under "size", with JSONClassConverter as its type converter.
 */
using Saga.Database;
using Saga.Database.Entities;

public class RequestPlayerInventory : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<PlayerInventoryResult>))]
	public class PlayerInventoryResult : DbBase
	{
		[Db("items")]
		public InventoryItemInfoList items { get; set; }

		[Db("size")]
		public int InventorySize { get; set; }
	}
}
