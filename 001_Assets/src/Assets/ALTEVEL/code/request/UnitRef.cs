/*
 * Names a unit by its id ("uid") and its Slot value ("slot").
 */
using System.ComponentModel;
using Saga.Database;
using Saga.Common;

[TypeConverter(typeof(JSONClassConverter<UnitRef>))]
public class UnitRef : DbBase
{
	[Db("uid")]
	public string unitID { get; set; }

	[Db("slot")]
	public Slots Slot { get; set; }
}
