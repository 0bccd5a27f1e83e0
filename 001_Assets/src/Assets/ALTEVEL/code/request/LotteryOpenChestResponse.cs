/*
 * Holds a list of inventory items tagged with the Db key "items".
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<LotteryOpenChestResponse>))]
public class LotteryOpenChestResponse : DbBase
{
	[Db("items")]
	public InventoryItemInfoList items { get; set; }
}
