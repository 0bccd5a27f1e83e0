/*
 * Claims the rewards of a finished quest through the server script requestDungeonClaimRewards and
 * keeps the reply as Data: reward items, unit info and earned experience. New copies the arguments
 * into Safe* fields, attaches handlers and starts; send builds the payload; receive deserializes
 * it.
 */
using SimpleJSON;
using UnityEngine;
using Saga;
using Saga.Database;
using Saga.Common;
using Saga.Security;

public class RequestDungeonClaimRewards : SagaRequest {
    public Data Result = null;
    protected SafeString playerId = string.Empty;
    protected SafeString questId = string.Empty;
    protected SafeBool giveUnit = false;

    public RequestDungeonClaimRewards() { }

    public static RequestDungeonClaimRewards New(string pid, string qid, bool giveUnit, RequestFinishedDelegate finished, RequestStartedDelegate started = null) {
        RequestDungeonClaimRewards result = new RequestDungeonClaimRewards();

        result.playerId = pid;
        result.questId = qid;
        result.giveUnit = giveUnit;

        if (started != null)
            result.OnRequestStarted += started;

        if (finished != null)
            result.OnRequestFinished += finished;

        result.start();

        return result;
    }

    public override void send() {
        JSONClass jsonObject = new JSONClass();
        jsonObject.Add("pid", playerId.ToString());
        jsonObject.Add("qid", questId.ToString());

        // giveUnit is sent only while SceneAdventures.self reports a dungeon; otherwise the flag
        // passed to New is stored but never put into the payload.
        if(SceneAdventures.self.isDungeon)
            jsonObject.Add("giveUnit", giveUnit.ToString());

        RunJavaCode("requestDungeonClaimRewards", jsonObject, this);
    }

    public override void receive() {
        Result = deserializeCodeResult<Data>();
    }



    #region Nested Data
    [System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
    public class Data : DbBase {

        /// <summary>
        /// Both lists start empty, so a new Data has non-null rewards and unitInfo; earnedExp
        /// starts at 0.
        /// </summary>
        public Data() {
            rewards = new InventoryItemInfoList();
            unitInfo = new UnitInfoList();
        }

        [Db("rewards")]
        public InventoryItemInfoList rewards {get; set;}

        [Db("unit")]
        public UnitInfoList unitInfo { get; set; }

        [Db("earned_exp")]
        public int earnedExp{ get; set; }
    }
    #endregion
}
