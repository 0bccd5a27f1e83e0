using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;

public class RequestRefillStamina : SagaRequest {

	public class RequestRefillStaminaResult : DbBase {
		// Server Params
		[Db("options")]
		public RefillOptionList		Options { get; set; }
		
		public RequestRefillStaminaResult()
		{
			Options = new RefillOptionList();
		}
	}

	protected string playerId;

	public RequestRefillStaminaResult 	Result;

	public RequestRefillStamina() { }
	
	public static RequestRefillStamina New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestRefillStamina request = new RequestRefillStamina();
		request.playerId = pid;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}
		
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		
		RunJavaCode("requestRefillStamina", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestRefillStaminaResult>();
	}
	#endif
}
