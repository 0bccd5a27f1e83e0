/*
 * Reports a lost battle to the server and stores the reply. New sets the data's Result to Lost on
 * the caller's own object, turns on the Show and Timeout options, attaches the callbacks and
 * starts the request at once. send passes the data as JSON to "notifyBattleLost", and receive
 * parses the reply into Result.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using UnityEngine;


public class NotifyBattleLost : SagaRequest {
        
    NotifyBattleData data;
    public RequestNotifyBattleResult Result;
    public NotifyBattleLost()
    {
    }

    public static NotifyBattleLost New(NotifyBattleData theData, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        var request = new NotifyBattleLost();

        request.data = theData;
        request.data.Result = NotifyBattleData.BattleResult.Lost;
        request.options = Options.Show | Options.Timeout;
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
        RunJavaCode("notifyBattleLost", data.ToJSON, this);
    }
    
    public override void receive()
    {
         Result = deserializeCodeResult<RequestNotifyBattleResult>();
    }	
}
