/*
 * Loads a player's blacksmith state from the server. New stores the player id, attaches the
 * optional handlers and starts the request, send posts pid to requestBlacksmithSchematics, and
 * receive parses the reply into Data. Data holds the blacksmith and player levels, the slot count,
 * the coin and gem costs for adding slots and learning, the known schematics, the per-level
 * upgrade prices and the owned craft materials. The table and row classes below describe those
 * nested lists.
 */
using UnityEngine;


using Saga.Database;
using System.ComponentModel;

public class RequestBlacksmithSchematics : SagaRequest {
	protected Saga.Security.SafeString playerId = (Saga.Security.SafeString)string.Empty;

	public Data data { get; private set; }

	public static RequestBlacksmithSchematics New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestBlacksmithSchematics request = new RequestBlacksmithSchematics();
		request.playerId = (Saga.Security.SafeString)pid;
		
		if (started != null)
			request.OnRequestStarted += started;
		
		if (finished != null)
			request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
		json.Add("pid", playerId.ToString());

		RunJavaCode("requestBlacksmithSchematics", json, this);
	}

	public override void receive()
	{
		data = deserializeCodeResult<Data>();
	}

	[TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data: DbBase
	{
		public Data()
		{
			// The three lists start empty rather than null, so they can be read before any values
			// are set.
			schemas = new InventoryItemInfoList();
			bsUpCost = new BSPriceForLevelList();
			craftMats = new MaterialIDCountList();
		}

		[Db("bLvl")]
		public int bsLevel { get; set; }

		[Db("")]
		public int playerLevel { get; set; }

		[Db("ssc")]
		public int schemSlotsCount { get; set; }

		[Db("casc")]
		public int costAddSlotsCoins { get; set; }

		[Db("casg")]
		public int costAddSlotsGems { get; set; }

		[Db("clsc")]
		public int costLearnSchematicCoins { get; set; }

		[Db("clsg")]
		public int costLearnSchematicGems { get; set; }

		[Db("schemas")]
		public InventoryItemInfoList schemas { get; set; }

		[Db("bscost")]
		public BSPriceForLevelList bsUpCost { get; set; }

		[Db("cmats")]
		public MaterialIDCountList craftMats { get; set; }
	}
}

/// <summary>
/// Upgrade price table: each row pairs a blacksmith level, read from l, with its price, read from
/// p.
/// </summary>
[TypeConverter(typeof(JSONTableConverter<BSPriceForLevelList, BSPriceForLevel>))]
public class BSPriceForLevelList : Saga.Database.DbTable<BSPriceForLevel>
{ 
}

[TypeConverter(typeof(JSONClassConverter<BSPriceForLevel>))]
public class BSPriceForLevel: Saga.Database.DbBase
{
	[Db("l")]
	public int level { get; set; }
	
	[Db("p")]
	public int price { get; set; }
}

[TypeConverter(typeof(JSONTableConverter<MaterialIDCountList, MaterialIDCount>))]
public class MaterialIDCountList : Saga.Database.DbTable<MaterialIDCount> { }

/// <summary>
/// One owned material: the item id is stored under iid and the amount under count, defaulting to an
/// empty id and zero.
/// </summary>
[TypeConverter(typeof(JSONClassConverter<MaterialIDCount>))]
public class MaterialIDCount : Saga.Database.DbBase
{
	public MaterialIDCount()
	{
		id = string.Empty;
		count = 0;
	}
	
	[Db("iid")]
	public string id { get; set; }
	[Db("count")]
	public int count { get; set; }
}
