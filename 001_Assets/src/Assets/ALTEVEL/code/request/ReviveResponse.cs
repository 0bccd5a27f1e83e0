/*
 * Holds one flag, SquadUnitsWereDamaged, under the Db key of the same name.
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<ReviveResponse>))]
public class ReviveResponse : DbBase
{
	[Db("SquadUnitsWereDamaged")]
	public bool SquadUnitsWereDamaged { get; set; }
}
