using System.ComponentModel;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;

public class RequestTeleportToFloorConfirm : SagaRequest {

	[TypeConverter(typeof(JSONClassConverter<RequestTeleportToFloorConfirmResult>))]
	public class RequestTeleportToFloorConfirmResult : DbBase {
		// Server Params
		[Db("name")]
		public string		name { get; set; }
		
		[Db("desc")]
		public string		desc { get; set; }
		
		[Db("image")]
		public string		image { get; set; }
		
		[Db("have")]
		public int			have { get; set; }

		[Db("floor")]
		public DungeonFloor	dungeonFloor { get; set; }
		
		public RequestTeleportToFloorConfirmResult()
		{
			dungeonFloor = new DungeonFloor();
		}
	}

	protected string playerId;
	protected string questId;
	public RequestTeleportToFloorConfirmResult 	Result;

	public RequestTeleportToFloorConfirm() { }
	
	public static RequestTeleportToFloorConfirm New(string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestTeleportToFloorConfirm request = new RequestTeleportToFloorConfirm();
		request.playerId = pid;
		request.questId = qid;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("qid", questId.ToString());
		
		RunJavaCode("requestTeleportToFloorConfirm", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestTeleportToFloorConfirmResult>();
	}
	#endif
}
