/*
 * Describes the server's answer listing the player's units, read from its "units" field.
 */
using Saga.Database;
using Saga.Database.Entities;

public class RequestPlayerUnits : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<PlayerUnitsResult>))]
	public class PlayerUnitsResult : DbBase
	{
		[Db("units")]
		public UnitInfoList units { get; set; }
	}
}
