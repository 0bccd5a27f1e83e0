using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;

public class RequestRefillGold : SagaRequest {

	public class RequestRefillGoldResult : DbBase {
		// Server Params
		[Db("options")]
		public RefillOptionList		Options { get; set; }
		
		public RequestRefillGoldResult()
		{
			Options = new RefillOptionList();
		}
	}

	protected string playerId;

	public RequestRefillGoldResult 	Result;

	public RequestRefillGold() { }
	
	public static RequestRefillGold New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestRefillGold request = new RequestRefillGold();
		request.playerId = pid;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}
		
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		
		RunJavaCode("requestRefillGold", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestRefillGoldResult>();
	}
	#endif
}
