/*
 * Describes the server's party answer: the player's units under "units" and their persistent
 * actions under "actions", mapped by Db keys.
 */
using Saga.Database;
using Saga.Database.Entities;

public class RequestPlayerParty : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<PlayerPartyResult>))]
	public class PlayerPartyResult : DbBase
	{
		[Db("units")]
		public UnitInfoList units { get; set; }

		[Db("actions")]
		public PersistentActionList Actions { get; set; }
	}
}
