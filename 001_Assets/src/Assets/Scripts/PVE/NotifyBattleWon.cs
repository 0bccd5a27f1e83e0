/*
 * Reports a won battle and describes the reply, which lists each unit's level and its experience
 * range after the battle. NotifyBattleWon.New sets the data's Result to Won, turns on the Show and
 * Timeout options, attaches the callbacks and starts the request. receive turns the server reply
 * into a RequestNotifyBattleResult.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using System.ComponentModel;
using UnityEngine;

[TypeConverter(typeof(JSONClassConverter<UnitLevelingInfo>))]
public class UnitLevelingInfo : DbBase
{
    /// <summary>
    /// These plain fields have no Db key, unlike the properties below.
    /// </summary>
    public int LeveStart;
    public float ExperienceStart;
    public float MinExperienceAtLevelStart;
    public float MaxExperienceAtLevelStart;

    public UnitLevelingInfo()
    {

    }

    [Db("uid")]
    public string UnitId{get;set;}

    [Db("lvl")]
    public int Level { get; set; }

    [Db("exp")]
    public float Experience { get; set; }

    [Db("expmin")]
    public float MinExperienceAtCurrentLevel { get; set; }

    [Db("expmax")]
    public float MaxExperienceAtCurrentLevel { get; set; }

}

[TypeConverter(typeof(JSONTableConverter<UnitLevelingInfoList, UnitLevelingInfo>))]
public class UnitLevelingInfoList : DbTable<UnitLevelingInfo>
{
    public UnitLevelingInfoList()
    {
    }

    /// <summary>
    /// A linear search that returns the first entry with a matching UnitId, or null when there is
    /// none.
    /// </summary>
    public UnitLevelingInfo findInfoByUnitId(string uid)
    {
        foreach (UnitLevelingInfo info in this)
        {
            if (info.UnitId == uid)
            {
                return info;
            }
        }
        return null;
    }
}



[TypeConverter(typeof(JSONClassConverter<RequestNotifyBattleResult>))]
public class RequestNotifyBattleResult : DbBase
{
    public RequestNotifyBattleResult()
    {
        // Starts with an empty leveling list.
        UnitsLevelingInfo = new UnitLevelingInfoList();
    }

    [Db("leveling")]
    public UnitLevelingInfoList UnitsLevelingInfo { get; set; }
}

public class NotifyBattleWon : SagaRequest {
        
    NotifyBattleData data;

    public RequestNotifyBattleResult Result;

    public NotifyBattleWon()
    {
    }

    public static NotifyBattleWon New(NotifyBattleData theData, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        var request = new NotifyBattleWon();

        request.data = theData;
        // Writes to the caller's data object itself, so that object reads Won afterwards.
        request.data.Result = NotifyBattleData.BattleResult.Won;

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
        RunJavaCode("notifyBattleWon", data.ToJSON, this);
    }
    
    public override void receive()
    {
         Result = deserializeCodeResult<RequestNotifyBattleResult>();
    }	
}
