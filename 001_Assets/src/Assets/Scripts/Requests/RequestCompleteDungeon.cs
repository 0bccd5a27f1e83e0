/*
 * Tells the server script requestCompleteDungeon to complete a quest for a player, sending the
 * player id as pid and the quest id as qid. No receive override or Result field is defined here.
 */
using UnityEngine;
using Saga.Database;
using Saga.Security;

public class RequestCompleteDungeon : SagaRequest
{
	protected SafeString playerId = "";
	protected SafeString questId = "";
	
	public RequestCompleteDungeon () {}
	
	public static RequestCompleteDungeon New (string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started = null) {
		RequestCompleteDungeon request = new RequestCompleteDungeon();
		
		// The plain string arguments convert into SafeString on assignment.
		request.playerId = pid;
		request.questId = qid;
		
		if (started != null) request.OnRequestStarted += started;
		if (finished != null) request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}

	public override void send ()
	{		
		SimpleJSON.JSONClass data = new SimpleJSON.JSONClass ();
		data.Add ("pid", playerId.ToString() );
		data.Add ("qid", questId.ToString() );
		
		RunJavaCode ("requestCompleteDungeon", data, this);
		
	}
}
