using UnityEngine;
using System.ComponentModel;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;

public class RequestRevealToken : SagaRequest {

	[TypeConverter(typeof(JSONClassConverter<RequestRevealTokenResult>))]
	public class RequestRevealTokenResult : DbBase {
		// Server Params
		[Db("itemGained")]
		public InventoryItemInfoBox		itemGained { get; set; }
		
		[Db("inventory")]
		public InventoryItemInfoList	items { get; set; }
		
		public RequestRevealTokenResult()
		{
			items = new InventoryItemInfoList();
		}
	}
	
	protected string playerId;
	protected string tokenId;
	
	public RequestRevealTokenResult 	Result;

	public RequestRevealToken() { }
	
	public static RequestRevealToken New(string pid, string tid,
	                                     RequestFinishedDelegate finished,
	                                     RequestStartedDelegate started = null)
	{
		RequestRevealToken request = new RequestRevealToken();
		request.playerId = pid;
		request.tokenId = tid;
		if (started != null) request.OnRequestStarted += started;
		if (finished != null) request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("tid", tokenId.ToString());
		
		RunJavaCode("requestRevealToken", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestRevealTokenResult>();
	}
	#endif
}
