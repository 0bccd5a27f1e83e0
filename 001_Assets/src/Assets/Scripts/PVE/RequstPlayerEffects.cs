/*
 * Fetches a player's persistent effects from "requestPlayerEffects", sending only the player id,
 * and parses the reply into the same result type that the apply request uses.
 */
using Saga.Common;
using SimpleJSON;
using UnityEngine;

public class RequestPlayerEffects : SagaRequest {
        
    protected string playerId;
    public PersistentActionsResult Result;
    public RequestPlayerEffects()
    {
    }

    public static RequestPlayerEffects New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        var request = new RequestPlayerEffects();
        
        // pid must be non-null, because send calls ToString() on it.
        request.playerId = pid;
        if (started != null)
        {
            request.OnRequestStarted += started;
        }
        if (finished != null)
        {
            request.OnRequestFinished += finished;
        }
        request.start();
        
        return request;
    }

    public override void send()
    {
        JSONClass data = new JSONClass();
        
        data.Add("pid", playerId.ToString());
        
        RunJavaCode("requestPlayerEffects", data, this);
    }
    
    public override void receive()
    {
         Result = deserializeCodeResult<PersistentActionsResult>();
    }	
}
