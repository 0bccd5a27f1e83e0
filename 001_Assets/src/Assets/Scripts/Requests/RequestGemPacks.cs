/*
 * Result types for a gem-pack request: Data holds the packs list, which is a DbTable of GemsPack.
 */
using Saga.Database;

public class RequestGemPacks : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
		[Db("packs")]
		public PackList Packs { get; set; }
	}

	[System.ComponentModel.TypeConverter(typeof(JSONTableConverter<PackList, GemsPack>))]
	public class PackList : DbTable<GemsPack>
	{
	}
}
