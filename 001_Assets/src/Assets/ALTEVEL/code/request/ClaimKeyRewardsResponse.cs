/*
 * Holds a list of inventory items tagged with the Db key "keys".
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<ClaimKeyRewardsResponse>))]
public class ClaimKeyRewardsResponse : DbBase
{
	[Db("keys")]
	public InventoryItemInfoList keys { get; set; }
}
