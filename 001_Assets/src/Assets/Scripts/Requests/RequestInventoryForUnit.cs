/*
 * Requests a unit's inventory. New stores the player and unit ids, hooks the callbacks and starts
 * the request. send passes the ids as pid and uid to requestInventoryForUnit, and receive fills
 * Result.
 */
using SimpleJSON;

public class RequestInventoryForUnit : SagaRequest
{
	protected string playerId;
	protected string unitId;

	public RequestPlayerInventory.PlayerInventoryResult Result = null;

	public static RequestInventoryForUnit New(string pid, string uid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestInventoryForUnit r = new RequestInventoryForUnit();
		r.playerId = pid;
		r.unitId = uid;

		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;

		// The callbacks are attached before start, so none of the request's events can be missed.
		r.start();
		return r;
	}

	public override void send()
	{
		JSONClass obj = new JSONClass();
		obj.Add("pid", playerId);
		obj.Add("uid", unitId);

		RunJavaCode("requestInventoryForUnit", obj, this);
	}

	public override void receive()
	{
		Result = deserializeCodeResult<RequestPlayerInventory.PlayerInventoryResult>();
	}
}
