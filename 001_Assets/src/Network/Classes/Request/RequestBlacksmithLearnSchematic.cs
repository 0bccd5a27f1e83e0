/*
 * Server request that learns a schematic. New stores the player and item ids, attaches the
 * optional handlers and starts the request, and send posts the ids as pid and ci to
 * requestBlacksmithLearnSchematic. The class keeps no reply data.
 */
using UnityEngine;


using Saga.Database;

public class RequestBlacksmithLearnSchematic : SagaRequest {
	protected Saga.Security.SafeString playerId = (Saga.Security.SafeString)string.Empty;
	protected string itemId;
	
	public static RequestBlacksmithLearnSchematic New(string pid, string itemId, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestBlacksmithLearnSchematic request = new RequestBlacksmithLearnSchematic();
		request.playerId = (Saga.Security.SafeString)pid;
		request.itemId = itemId;
		
		if (started != null)
			request.OnRequestStarted += started;
		
		if (finished != null)
			request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
		json.Add("pid", playerId.ToString());
		json.Add("ci", itemId);
		RunJavaCode("requestBlacksmithLearnSchematic", json, this);
	}
}
