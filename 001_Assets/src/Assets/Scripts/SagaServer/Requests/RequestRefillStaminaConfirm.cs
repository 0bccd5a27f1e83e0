using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;
using System.Timers;
using Saga.Security;

public class RequestRefillStaminaConfirm : SagaRequest {

	public class RequestRefillStaminaConfirmResult : DbBase {
		// Server Params
		[Db("name")]
		public SafeString	name { get; set; }

		[Db("stamina")]
		public SafeFloat	stamina { get; set; }
		
		[Db("max_stamina")]
		public SafeFloat	maxStamina { get; set; }

		[Db("sps")]
		public SafeFloat	staminaPerSecond { get; set; }

		[Db("gems")]
		public SafeInt		gems { get; set; }

		[Db("time")]
		public SafeInt		coins { get; set; }

		public RequestRefillStaminaConfirmResult(){
			name = default(SafeString);
			stamina = default(SafeFloat);
			maxStamina = default(SafeFloat);
			staminaPerSecond = default(SafeFloat);
			gems = default(SafeInt);
			coins = default(SafeInt);
		}
	}

	protected string playerId;
	protected int optionInd;

	public RequestRefillStaminaConfirmResult 	Result;

	public RequestRefillStaminaConfirm() { }
	
	public static RequestRefillStaminaConfirm New(string pid, int optionIndex, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestRefillStaminaConfirm request = new RequestRefillStaminaConfirm();
		request.playerId = pid;
		request.optionInd = optionIndex;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("oid", optionInd.ToString());
		
		RunJavaCode("requestRefillStaminaConfirm", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestRefillStaminaConfirmResult>();
	}
	#endif
}
