/*
 * Asks the server for the shop item list by running the requestShopItems code with an empty JSON
 * payload, then deserializes the reply into Data, whose items property is bound to the "items"
 * key.
 */
using UnityEngine;
using Saga.Security;
using Saga.Database;

public class RequestShopItems : SagaRequest
{

	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
		[Db("items")]
		public InventoryItemInfoList items {
			get;
			set;
		}
	}

	public Data data {
		get;
		private set;
	}

	public static RequestShopItems New(RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestShopItems request = new RequestShopItems ();
		
		if(started != null)
			request.OnRequestStarted += started;

		if(finished != null)
			request.OnRequestFinished += finished;
		
		// The handlers are attached before start() so they are registered when the request begins.
		request.start ();

		return request;
	}
	
	public override void send ()
	{
		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass ();
		
		RunJavaCode ("requestShopItems", json, this);
	}
	
	public override void receive ()
	{
		data = this.deserializeCodeResult<Data> ();
	}

}
