/*
 * Sends a player's persistent actions to the server under "requestApplyPlayerEffects" and parses
 * the reply into a PersistentActionsResult. New stores the player id and the actions, attaches the
 * callbacks and starts at once. Unlike the notify requests, it sets no options.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using System.ComponentModel;
using UnityEngine;

[TypeConverter(typeof(JSONClassConverter<PersistentActionsResult>))]
public class PersistentActionsResult : DbBase
{
    public PersistentActionsResult()
    {
        // Starts with an empty action list.
        Actions = new PersistentActionList();
    }

    [Db("actions")]
    public PersistentActionList Actions { get; set; }
}

public class RequestApplyPlayerEffects : SagaRequest {
        
    protected string playerId;
    public PersistentActionList Actions;

    public PersistentActionsResult Result;
    public RequestApplyPlayerEffects()
    {
    }

    public static RequestApplyPlayerEffects New(string pid, PersistentActionList actions, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        var request = new RequestApplyPlayerEffects();
        
        request.playerId = pid;
        request.Actions = actions;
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
        SimpleJSON.JSONClass data = new SimpleJSON.JSONClass();
        
        // playerId and Actions must be non-null; the ToString() and ToJSON calls here depend on
        // it.
        data.Add("pid", playerId.ToString());
        data.Add("actions", Actions.ToJSON);
        
        RunJavaCode("requestApplyPlayerEffects", data, this);
    }
    
    public override void receive()
    {
		

         Result = deserializeCodeResult<PersistentActionsResult>();
    }	
}
