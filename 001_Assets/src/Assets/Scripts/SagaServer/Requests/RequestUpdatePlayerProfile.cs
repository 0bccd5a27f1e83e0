/*
 * Starts a server request that changes a player's profile: an optional new name and gold and gem
 * amounts. New copies the arguments and starts it. send builds JSON with the player id and only
 * the fields that carry a change, then runs the server-side requestUpdatePlayerProfile code.
 */
using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;

public class RequestUpdatePlayerProfile : SagaRequest {

	// Server Params
	protected string playerId;
	protected string name;
	protected int 	addGold;
	protected int 	addGems;
	
	public RequestUpdatePlayerProfile() { }
	
	public static RequestUpdatePlayerProfile New(string pid, string name, int addGold, int addGems,
	                                       RequestFinishedDelegate finished,
	                                       RequestStartedDelegate started = null)
	{
		RequestUpdatePlayerProfile request = new RequestUpdatePlayerProfile();
		request.playerId = pid;
		request.name = name;
		request.addGems = addGems;
		request.addGold = addGold;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;
		
		request.start();

		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		// A null or empty name and zero amounts are left out, so name "" with addGold 50 and
		// addGems 0 sends only pid and addGold.
		if(name != null && name.Length > 0)
			data.Add("name", name);
		if(addGems != 0)
			data.Add("addGems", addGems.ToString());
		if(addGold != 0)
			data.Add("addGold", addGold.ToString());
		
		RunJavaCode("requestUpdatePlayerProfile", data, this);
	}
}
