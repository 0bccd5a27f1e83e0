using UnityEngine;
using System.ComponentModel;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;

public class RequestUnitInfoList : SagaRequest {

	[TypeConverter(typeof(JSONClassConverter<RequestUnitInfoListResult>))]
	public class RequestUnitInfoListResult : DbBase {

		[Db("units")]
		public UnitInfoList Units { get; set; }

		[Db("actions")]
		public PersistentActionList Actions { get; set; }

		public RequestUnitInfoListResult(){
			Units = new UnitInfoList();
			Actions = new PersistentActionList();
		}
	}

	protected string playerId;
	public RequestUnitInfoListResult 	Result;

	public RequestUnitInfoList() { }
	
	public static RequestUnitInfoList New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestUnitInfoList request = new RequestUnitInfoList();
		request.playerId = pid;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		
		RunJavaCode("requestUnitInfoList", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestUnitInfoListResult>();
	}
	#endif
}
