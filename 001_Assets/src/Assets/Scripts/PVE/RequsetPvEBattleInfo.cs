/*
 * Asks the server for a PvE battle's setup, identified by the player, quest and sub-quest ids, and
 * parses the reply into a BattleInfo. New stores the ids as given, attaches the callbacks and
 * starts the request.
 */
using Saga.Common;
using Saga.Database.Entities;
using SimpleJSON;
using UnityEngine;

public class RequestPvEBattleInfo : SagaRequest {
        
    protected string playerId;
    protected string questId;
    protected string subQuestId;
    
    public BattleInfo Result;

    public RequestPvEBattleInfo()
    {
    }

    public static RequestPvEBattleInfo New(string pid, string qId, string subQId, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        var request = new RequestPvEBattleInfo();
        
        // The ids are not null-checked, so all three must be non-null; send calls ToString() on
        // each one.
        request.playerId = pid;
        request.questId = qId;
        request.subQuestId = subQId;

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
        data.Add("qid", questId.ToString());
        data.Add("subqId", subQuestId.ToString());
        
        RunJavaCode("requestPvEBattleInfo", data, this);
    }
    
    public override void receive()
    {
		

         Result = deserializeCodeResult<BattleInfo>();
    }	
}
