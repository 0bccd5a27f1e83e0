/*
 * Server request that adds schematic slots for a player. New stores the player id, attaches the
 * optional handlers and starts the request immediately. send posts the id as pid to
 * requestBlacksmithAddSchematicSlots, and receive parses the reply into Data, where sc maps to
 * SlotsCount.
 */
using UnityEngine;


using Saga.Database;

using System.ComponentModel;
public class RequestBlacksmithAddSchematicSlots : SagaRequest {
	protected Saga.Security.SafeString playerId = (Saga.Security.SafeString)string.Empty;

	public Data data { get; private set; }
	
	public static RequestBlacksmithAddSchematicSlots New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestBlacksmithAddSchematicSlots request = new RequestBlacksmithAddSchematicSlots();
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
		RunJavaCode("requestBlacksmithAddSchematicSlots", json, this);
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
		
		[Db("sc")]
		public int SlotsCount { get; set; }
	}
}
