using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;

public class RequestPvABattleInfo : SagaRequest {

	// Server Params
	public string playerId;
	public string targetPlayerId;

	// Server Response
	public BattleInfo		Result;

	public RequestPvABattleInfo() { }
	
	public static RequestPvABattleInfo New(string pid, string tpid,
	                                 RequestFinishedDelegate finished,
	                                 RequestStartedDelegate started = null)
	{
		RequestPvABattleInfo request = new RequestPvABattleInfo();
		request.options = Options.Show | Options.Timeout;
		request.playerId = pid;
		request.targetPlayerId = tpid == null ? string.Empty : tpid;
		if (started != null) request.OnRequestStarted += started; 
		if (finished != null) request.OnRequestFinished += finished;
		
		request.start();
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("tid", targetPlayerId.ToString());
		Debug.Log(data.ToString());

		RunJavaCode("requestPvABattle", data, this);
	}

	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<BattleInfo>();
	}
	#endif
}
