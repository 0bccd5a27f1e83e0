/*
 * Asks the server for one wave of a quest, identified by the player, quest, sub-quest, floor and
 * wave index, and parses the reply into a WaveInfo. New turns null ids into empty strings and
 * turns on only the Timeout option.
 */
using Saga.Common;
using Saga.Database.Entities;
using SimpleJSON;
using System;
using UnityEngine;

public class RequestWaveInfo : SagaRequest {
        
    protected string playerId;
    protected string questId;
    protected string subQuestId;
    protected int floor;
    protected int wave;

    public WaveInfo Result;

    public RequestWaveInfo()
    {
    }

    public static RequestWaveInfo New(string pid, string qId, string subQId, int fIndex, int wIndex, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        var request = new RequestWaveInfo();
        
        // Null ids become empty strings so that the ToString() calls in send cannot throw.
        request.playerId = pid != null ? pid : String.Empty;
        request.questId = qId != null ? qId : String.Empty;
        request.subQuestId = subQId != null ? subQId : String.Empty;
        request.wave = wIndex;
        request.floor = fIndex;

        request.options = Options.Timeout;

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
        // The sub-quest id goes under "dqid", and both indices are sent as strings.
        data.Add("dqid", subQuestId.ToString());
        data.Add("floorIndex", floor.ToString());
        data.Add("wind", wave.ToString());
        
        // Every send writes its payload to the Unity log.
        Debug.Log(data.ToString());

        RunJavaCode("requestWaveInfo", data, this);
    }
    
    public override void receive()
    {
		

         Result = deserializeCodeResult<WaveInfo>();
    }	
}
