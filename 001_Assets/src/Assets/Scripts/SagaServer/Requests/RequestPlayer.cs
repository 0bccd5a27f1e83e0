/*
 * Loads a player's record from the players collection of game_db by matching uid to the given user
 * id. New sets the timeout option and starts the request. send runs the storage lookup with this
 * object as the callback. ProcessOnSuccess fills Result, sets the status, pops the request from
 * the handler and calls callFinished.
 */
using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;

public class RequestPlayer : SagaRequest {
	
	// Server Params
	private string userId;

	// Server Response
	public Saga.Database.Entities.Player 	Result;
	
	public RequestPlayer() { }
	
	public static RequestPlayer New(string aUserId,
	                                RequestFinishedDelegate finished,
	                                RequestStartedDelegate started = null)
	{
		RequestPlayer request = new RequestPlayer();
		if (started != null) request.OnRequestStarted += started;
		if (finished != null) request.OnRequestFinished += finished;
		request.userId = aUserId;
		request.options = Options.Timeout;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		Saga.Cloud.storageService.FindDocumentByKeyValue(
			"game_db",
			"players",
			"uid", userId, this);
	}

	public override void ProcessOnSuccess(object response)
	{
		Storage res = response as Storage;
		// A null or unsuccessful Storage response takes the Failed path, where Result is not
		// assigned.
		if (res != null && res.IsResponseSuccess ()) {

			Result = deserializeResult<Saga.Database.Entities.Player>(res);
			status = Status.Received;
			SagaRequestHandler.Instance.pop( this );
			callFinished();
			
		} else {
			
			status = Status.Failed;
			SagaRequestHandler.Instance.pop( this );
			callFinished();
		}
	}
}
