/*
 * Tells the server, through "requestLeaveQuest", that the player leaves a quest. There is no
 * receive override, so no reply data is kept on this object.
 */
using SimpleJSON;
using UnityEngine;
using Saga;
using Saga.Security;

public class RequestLeaveQuest : SagaRequest
{
	protected SafeString playerId = string.Empty;
	protected SafeString questId = string.Empty; 
	
	public static RequestLeaveQuest New(string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestLeaveQuest r = new RequestLeaveQuest();
		r.playerId = pid;
		r.questId = qid;
		
		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		r.start();
		return r;	
	}
	/// <summary>
	/// Same as New, except options is set to Options.Timeout; New keeps the default options.
	/// </summary>
	public static RequestLeaveQuest NewNoRepeat(string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestLeaveQuest r = new RequestLeaveQuest();
		r.playerId = pid;
		r.questId = qid;
		
		r.options = Options.Timeout;
		
		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		r.start();
		return r;	
	}
	
	
	public override void send ()
	{
		JSONClass obj = new JSONClass();
		obj.Add("pid", 		playerId.ToString());
		obj.Add("qid",		questId.ToString());
		
		RunJavaCode("requestLeaveQuest", obj, this);
	}
}
