/*
 * Sends a player's levelled units to the server. New stores the player id, the unit list and the
 * gold spent, attaches the optional callbacks and starts the request. send posts them under "pid",
 * "unitsData" and "coins" through the "requestSaveUnitsLevelUp" call. The class does not override
 * receive.
 */
using Saga;

using Saga.Database;
using Saga.Security;
using SimpleJSON;

using UnityEngine;

public class RequestTrainingSaveUnitsLevelUp : SagaRequest
{
	protected TrainingOutDataList outList;
	protected SafeString playerId = string.Empty;
	protected int goldSpent;

	public static RequestTrainingSaveUnitsLevelUp New(string pid, TrainingOutDataList outList, int goldSpent, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		var request = new RequestTrainingSaveUnitsLevelUp();
		request.playerId = pid;
		request.outList = outList;
		request.goldSpent = goldSpent;

		if (started != null)
			request.OnRequestStarted += started;

		if (finished != null)
			request.OnRequestFinished += finished;

		request.start();

		return request;
	}

	public override void send()
	{
		JSONClass output = new JSONClass();
		output.Add("pid", playerId.ToString());
		output.Add("unitsData", outList.ToJSON);
		// The spent amount goes out as a string, not as a JSON number.
		output.Add("coins", goldSpent.ToString());

		RunJavaCode("requestSaveUnitsLevelUp", output, this);
	}
}
