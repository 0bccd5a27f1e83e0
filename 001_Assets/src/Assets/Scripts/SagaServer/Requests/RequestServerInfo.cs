using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;

public class RequestServerInfo : SagaRequest {

	public ServerInfo Result;

	public RequestServerInfo() { }
	
	static public RequestServerInfo New(
		RequestFinishedDelegate finished,
		RequestStartedDelegate started = null)
	{
		RequestServerInfo request = new RequestServerInfo();
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;
		request.options = Options.Timeout;
		
		if (request.start())
			return request;
		return null;
	}
	
	public override void send()
	{
		Saga.Cloud.storageService.FindDocumentByKeyValue(
			"game_db",
			"server",
			"id", 
			"serverInfoId", 
			this);
	}

	#if !GSA_SERVER
	public override void receive()
	{
		Debug.Log(result.ToString());
		Result = deserializeResult<ServerInfo>();
	}
	#endif
}
