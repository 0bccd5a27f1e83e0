/*
 * Holds a list of inventory items tagged with the Db key "userKeys".
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<LotteryItemsResponse>))]
public class LotteryItemsResponse : DbBase
{
	[Db("userKeys")]
	public InventoryItemInfoList userKeys { get; set; }
}
