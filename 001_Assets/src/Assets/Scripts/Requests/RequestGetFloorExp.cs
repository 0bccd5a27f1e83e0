/*
 * Server request asking "requestGetFloorExp" for the experience earned on one floor of a quest.
 * The player id, quest id and floor go out as strings, and the reply's "earned_exp" value is
 * stored in data.
 */
using UnityEngine;
using Saga;
using Saga.Common;
using Saga.Security;

using SimpleJSON;
using Saga.Database;
using System.ComponentModel;

public class RequestGetFloorExp : SagaRequest
{
	protected SafeString playerId = string.Empty;
	protected SafeString questId = string.Empty; 
	protected SafeInt floor;
	
	[TypeConverter(typeof(JSONClassConverter<RequestGetFloorExp.Data>))]
	public class Data : DbBase
	{
		[Db("earned_exp")]	public int		exp	{ get; set; }
	}
	
	/// <summary>
	/// Options are left at their default here, unlike requests that set Options.None.
	/// </summary>
	public static RequestGetFloorExp New(string pid, string qid, int floor, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestGetFloorExp r = new RequestGetFloorExp();
		r.playerId = pid;
		r.questId = qid;
		r.floor = floor;
		
		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		r.start();
		return r;	
	}
	
	/// <summary>
	/// Filled only by receive, so it stays null until the reply arrives.
	/// </summary>
	public RequestGetFloorExp.Data data;
	
	public override void send ()
	{
		JSONClass obj = new JSONClass();
		obj.Add("pid", 		playerId.ToString() );
		obj.Add("qid",		questId.ToString());
		obj.Add("floor",		floor.ToString());
		
		RunJavaCode("requestGetFloorExp", obj, this);
	}
	
	public override void receive ()
	{
		data = deserializeCodeResult<RequestGetFloorExp.Data>();
	}
}
