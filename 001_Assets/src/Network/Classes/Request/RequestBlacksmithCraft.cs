/*
 * Server request that crafts one schematic. New stores the player and item ids, attaches the
 * optional started and finished handlers, then starts the request. send posts the ids as pid and
 * ci to requestBlacksmithCraftSchematic, and receive parses the reply into data.
 */
using UnityEngine;


using Saga.Database;

using System.ComponentModel;

public class RequestBlacksmithCraft : SagaRequest {
	protected Saga.Security.SafeString playerId = (Saga.Security.SafeString)string.Empty;
	protected string itemId;

	public Data data { get; private set; }

	public static RequestBlacksmithCraft New(string pid, string itemId, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestBlacksmithCraft request = new RequestBlacksmithCraft();
		request.playerId = (Saga.Security.SafeString)pid;
		request.itemId = itemId;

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
		json.Add("ci", itemId);
		RunJavaCode("requestBlacksmithCraftSchematic", json, this);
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
		}

		/// <summary>
		/// Holds the item list the reply carries under the citems key.
		/// </summary>
		[Db("citems")]
		public InventoryItemInfoList items { get; set; }
	}
}
