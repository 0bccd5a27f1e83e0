/*
 * Fetches the temple's data for one player: the weak and strong skill pools buffs are drawn from
 * and a price list. New starts the request; send passes the player id to the server call, and
 * receive turns the result into Data, which SceneTemple reads through the combined request.
 */
using Saga.Database.Entities;
using Saga.Database;
using System.ComponentModel;

using Saga.Security;
using SimpleJSON;

public class RequestTempleItems : SagaRequest
{
    protected SafeString playerId = string.Empty;

    [TypeConverter(typeof(JSONClassConverter<Data>))]
    public class Data : DbBase
    {
        /// <summary>
        /// The lists start empty so the properties are never null before results fill them.
        /// </summary>
        public Data()
        {
            skills_low = new SkillInfoList();
            skills_high = new SkillInfoList();
            lcost = new TmpCostList();
        }
        
        [Db("skills_low")]
        public SkillInfoList skills_low
        {
            get;
            set;
        }
        
        [Db("skills_high")]
        public SkillInfoList skills_high
        {
            get;
            set;
        }
        
        /// <summary>
        /// Each row's id matches a TempleDataItem id; SceneTemple takes gems or coins from it
        /// depending on the item's currency.
        /// </summary>
        [Db("temple_prices")]
        public TmpCostList lcost
        {
            get;
            set;
        }
    }

    public Data data
    {
        get;
        private set;
    }

    public static RequestTempleItems New(string pid, RequestFinishedDelegate finished)
    {
        var result = new RequestTempleItems();
        result.playerId = pid;
        // The callback is optional; without it the request still starts.
        if (finished != null) result.OnRequestFinished += finished;
        result.start();
        return result;
    }

    public override void send()
    {
        var data = new JSONClass();
        data.Add("pid", playerId.ToString());
        RunJavaCode("requestTempleItems", data, this);
    }

    public override void receive()
    {
        data = deserializeCodeResult<Data>();
    }
}

/// <summary>
/// Price table rows parsed as TmpCost entries.
/// </summary>
[TypeConverter (typeof(JSONTableConverter<TmpCostList,TmpCost>))]
public class TmpCostList : DbTable<TmpCost>
{

}

[TypeConverter(typeof(JSONClassConverter<TmpCost>))]
public class TmpCost : DbBase
{
    [Db("id")]
    public string id { get; set; }

    [Db("gems")]
    public int gems { get; set; }

    [Db("coins")]
    public int coins { get; set; }

}
