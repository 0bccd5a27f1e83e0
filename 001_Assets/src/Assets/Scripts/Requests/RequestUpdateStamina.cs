/*
 * Reports the player's remaining stamina to "requestUpdateStamina" as a string under "stm".
 */
using SimpleJSON;
using UnityEngine;
using Saga;
using Saga.Security;

public class RequestUpdateStamina : SagaRequest
{
	protected SafeString playerId = string.Empty;
	protected SafeFloat staminaLeft = 0;
	
	public static RequestUpdateStamina New(string pid, float stamina, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestUpdateStamina r = new RequestUpdateStamina();
		// Options.None is set explicitly, as in RequestCheckInventoryFull.
		r.options = SagaRequest.Options.None;
		r.playerId = pid;
		r.staminaLeft = stamina;
		
		if(started != null) r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		r.start();
		return r;	
	}
	
	public override void send ()
	{
		JSONClass obj = new JSONClass();
		obj.Add("pid", 		playerId.ToString() );
		obj.Add("stm",		staminaLeft.ToString());
		
		RunJavaCode("requestUpdateStamina", obj, this);
	}
}
