/*
 * Server request that sends the player id to "requestCheckInventoryFull" and turns the reply into
 * Data, the current item count and the inventory size. Handlers are attached before start() so
 * they are in place when the request begins.
 */
using SimpleJSON;
using System.ComponentModel;
using UnityEngine;
using Saga;
using Saga.Database;
using Saga.Security;

public class RequestCheckInventoryFull : SagaRequest
{
	protected SafeString playerId = string.Empty;
	
	[TypeConverter(typeof(JSONClassConverter<RequestCheckInventoryFull.Data>))]
	public class Data : DbBase
	{
		[Db("ic")]	public int	itemsCount	{ get; set; }
		[Db("is")]	public int	invSize		{ get; set; }
	}
	
	/// <summary>
	/// Stays null until receive has run.
	/// </summary>
	public Data data		{ get; private set; }
	
	
	public static RequestCheckInventoryFull New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestCheckInventoryFull r = new RequestCheckInventoryFull();
		r.options = SagaRequest.Options.None;
		r.playerId = pid;
		
		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		r.start();
		return	r;	
	}
	
	public override void send ()
	{
		JSONClass obj = new JSONClass();
		obj.Add("pid", 		playerId.ToString() );
		
		RunJavaCode("requestCheckInventoryFull", obj, this);
	}
	
	public override void receive ()
	{
		data = deserializeCodeResult<Data>();
	}
}
