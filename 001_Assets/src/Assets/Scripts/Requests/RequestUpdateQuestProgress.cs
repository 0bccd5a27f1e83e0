/*
 * Sends a quest's floor index and per-encounter values to "requestUpdateQuestProgress".
 */
using SimpleJSON;
using UnityEngine;
using Saga;
using Saga.Security;
using System.Collections.Generic;

public class RequestUpdateQuestProgress : SagaRequest
{
	protected SafeString playerId;
	protected SafeString questId;
	protected int floorIndex;
	protected Dictionary<string, int> encounters;
	
	/// <summary>
	/// With startNow false, the request is returned unstarted for the caller to start later.
	/// </summary>
	public static RequestUpdateQuestProgress New(string pid, string qid, int floorIndex, Dictionary<string, int> encounters, RequestFinishedDelegate finished, RequestStartedDelegate started = null, bool startNow = true)
	{
		RequestUpdateQuestProgress r = new RequestUpdateQuestProgress();
		r.playerId = pid;
		r.questId = qid;
		r.floorIndex = floorIndex;
		// The dictionary is stored by reference, so changes made before send runs are included.
		r.encounters = encounters;
		
		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		if(startNow)
			r.start();
		return r;	
	}
	
	public override void send ()
	{
		// Each entry becomes one object, for example {"a": 3} becomes [{"id":"a","s":"3"}].
		// encounters must be non-null when send runs.
		JArray array = new JArray();
		
		foreach(var e in encounters)
		{
			JSONClass obj = new JSONClass();
			obj.Add("id", new JSONData(e.Key));
			obj.Add("s", new JSONData(e.Value.ToString()));
			array.Add(obj);
		}
		
	
		JSONClass json = new JSONClass();
		json.Add("pid", 		playerId.ToString());
		json.Add("qid",		questId.ToString());
		json.Add("floorIndex",	floorIndex.ToString());
		json.Add("qInfo",		array);
		
		RunJavaCode("requestUpdateQuestProgress", json, this);
	}
}
