/*
 * Builds and starts a server request that hires the given units for a player. New stores the
 * arguments, hooks the optional callbacks and starts it, and send packs them into JSON for the
 * server-side requestHireMercenary code.
 */
using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

public class RequestHireMercenary : SagaRequest {

	protected Saga.Security.SafeString playerId = string.Empty;

	protected string[] unitIds;

	public RequestHireMercenary() { }
	
	public static RequestHireMercenary New(string pid, string[] unitIds,
	                                       RequestFinishedDelegate finished,
	                                       RequestStartedDelegate started = null)
	{
		RequestHireMercenary request = new RequestHireMercenary();
		request.playerId = pid;
		request.unitIds = unitIds;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		// Each id becomes its own object, so ids a and b give [{"id":"a"},{"id":"b"}] under uids.
		JArray unitIdArray = new JArray();
		foreach (string id in unitIds){
			JSONClass unit = new JSONClass();
			unit.Add("id", id);
			unitIdArray.Add(unit);
		}

		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("uids", unitIdArray);

		Debug.Log(data.ToString());

		RunJavaCode( "requestHireMercenary", data, this );
	}
}
