/*
 * Holds a gem count tagged with the Db key "gems".
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<BattleReviveResponse>))]
public class BattleReviveResponse : DbBase
{
	[Db("gems")]
	public int gems { get; set; }
}
