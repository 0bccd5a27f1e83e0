using UnityEngine;
using System.ComponentModel;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database;
using Saga.Database.Entities;

public class RequestMercenaries : SagaRequest {

	[TypeConverter(typeof(JSONClassConverter<RequestMercenariesResult>))]
	public class RequestMercenariesResult : DbBase {
		// Server Params
		[Db("units")]
		public MercenaryInfoList		mercenaries { get; set; }

		[Db("tl")]
		public int						timeLeft { get; set; }

		public RequestMercenariesResult()
		{
			mercenaries = new MercenaryInfoList();
		}
	}
	
	public RequestMercenariesResult Result;
	
	protected Saga.Security.SafeString playerId = string.Empty;

	public RequestMercenaries() { }

	public static RequestMercenaries New(string pid, 
	                               RequestFinishedDelegate finished,
	                               RequestStartedDelegate started = null)
	{
		RequestMercenaries request = new RequestMercenaries();
		request.playerId = pid;
		if (started != null)	  request.OnRequestStarted += started;
		if (finished != null) request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());

		RunJavaCode( "requestMercenaries", data, this );
	}

	#if !GSA_SERVER
	public override void receive()
	{
		Result = deserializeCodeResult<RequestMercenariesResult>();
	}
	#endif
}
