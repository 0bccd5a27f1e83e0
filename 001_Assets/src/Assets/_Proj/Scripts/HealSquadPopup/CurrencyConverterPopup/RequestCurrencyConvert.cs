/*
 * Defines the two server calls behind the converter popup and the data they exchange.
 * RequestConvertPacks sends the player id to the server routine requestConvertPacks and
 * deserializes the reply into Data, whose packs list holds ConvertPack entries.
 * RequestConvertPackBuy sends the player id and a pack id to requestConvertPackBuy. Both are
 * created through New, which attaches the callbacks and starts the request in one step.
 */
using UnityEngine;
using Saga.Database;
using SimpleJSON;
using Saga.Security;
using Saga;
using ALTEVEL;
using System.ComponentModel;



public class RequestConvertPacks : SagaRequest
{
    protected string playerId;
    public Data data;
    public class Data : Saga.Database.DbBase
    {
        public Data()
        {
            // Packs starts as an empty list rather than null.
            Packs = new ConvertPackList();
        }

        [Saga.Database.Db("packs")]
        public ConvertPackList Packs
        {
            get;
            set;
        }
    }


    public RequestConvertPacks()
    {
    }
    public static RequestConvertPacks New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        RequestConvertPacks req = new RequestConvertPacks();
        req.playerId = pid;
        if (started != null)
            req.OnRequestStarted += started;
        if (finished != null)
            req.OnRequestFinished += finished;

        req.start();
        return req;
    }

    public override void send()
    {
        JSONClass json = new JSONClass();

        json.Add("pid", playerId.ToString());

        this.RunJavaCode("requestConvertPacks", json, this);
    }

    public override void receive()
    {
        // Stores the parsed reply; callers read it through data once the finish callback reports
        // Received.
        this.data = this.deserializeCodeResult<Data>();  
     
    }
}
/// <summary>
/// Has no receive override, so callers learn only the request status and no returned data.
/// </summary>
public class RequestConvertPackBuy : SagaRequest
{
    protected string playerId;
    protected string pack_id;
  


    public RequestConvertPackBuy ()
    {
    }
    public static RequestConvertPackBuy  New(string pid, string pack_id , RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        RequestConvertPackBuy req = new RequestConvertPackBuy();
        req.playerId = pid;
          req.pack_id = pack_id;
        if (started != null)
            req.OnRequestStarted += started;
        if (finished != null)
            req.OnRequestFinished += finished;

        req.start();
        return req;
    }

    public override void send()
    {
        JSONClass json = new JSONClass();

        json.Add("pid",playerId.ToString());
        json.Add("pack_id", pack_id);

        this.RunJavaCode("requestConvertPackBuy", json, this);
    }
   
}

[System.ComponentModel.TypeConverter(typeof(Saga.Database.JSONTableConverter<ConvertPackList, ConvertPack>))]
public class ConvertPackList : Saga.Database.DbTable<ConvertPack>
{
    public ConvertPackList()
    {
    }
}

[TypeConverter(typeof(Saga.Database.JSONClassConverter<ConvertPack>))]
public class ConvertPack : Saga.Database.DbEntity
{
    public ConvertPack()
    {
    }


    [Saga.Database.Db("pack_id")]
    public Saga.Security.SafeString id { get; set; }

    [Saga.Database.Db("tid")]
    public SafeString TitleId { get; set; }

    [Saga.Database.Db("did")]
    public SafeString DescriptionId { get; set; }

    [Saga.Database.Db("icon")]
    public SafeString Icon { get; set; }

    /// <summary>
    /// The JSON key gems fills Cost, so a pack is priced in gems and CoinsCount is what it yields.
    /// </summary>
    [Saga.Database.Db("gems")]
    public SafeInt Cost { get; set; }

    [Saga.Database.Db("coins")]
    public SafeInt CoinsCount { get; set; }
}
