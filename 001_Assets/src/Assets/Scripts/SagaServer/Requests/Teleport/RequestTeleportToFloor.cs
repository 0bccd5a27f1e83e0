using System.ComponentModel;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using Saga.Database;

public class RequestTeleportToFloor : SagaRequest {

	[TypeConverter(typeof(JSONClassConverter<RequestTeleportToFloorResult>))]
	public class RequestTeleportToFloorResult : DbBase {
		// Server Params
		[Db("name")]
		public string		name { get; set; }
		
		[Db("desc")]
		public string		desc { get; set; }
		
		[Db("image")]
		public string		image { get; set; }
		
		[Db("cost")]
		public int			cost	{ get; set; }
		
		[Db("have")]
		public int			have { get; set; }
	}

	protected string playerId;
	protected string questId;
	protected int floorIndex;
	protected bool toCity;
	public RequestTeleportToFloorResult 	Result;

	public RequestTeleportToFloor() { }
	
	public static RequestTeleportToFloor New(string pid, string qid,int	nextFloorIndex, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestTeleportToFloor request = new RequestTeleportToFloor();
		request.playerId = pid;
		request.questId = qid;
		request.floorIndex = nextFloorIndex;
		request.toCity = false;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}

	public static RequestTeleportToFloor NewToCity(string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestTeleportToFloor request = new RequestTeleportToFloor();
		request.playerId = pid;
		request.questId = qid;
		request.floorIndex = -1;
		request.toCity = true;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;

		request.start();
		
		return request;
	}
		
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("qid", questId.ToString());
		data.Add("tocity", toCity ? "true" : "false");
		data.Add("floorIndex", floorIndex.ToString());
		
		RunJavaCode("requestTeleportToFloor", data, this);
	}
	
	#if !GSA_SERVER
	public override void receive(){
		Result = deserializeCodeResult<RequestTeleportToFloorResult>();
	}
	#endif
}
