/*
 * Asks the server to consume an inventory item on the unit in a given slot of a squad. New sets
 * every field and callback before calling start. send packs the player, squad, slot and item into
 * JSON and runs the "requestConsumeItem" server code with this request. receive turns the reply
 * into a ConsumeItemResult in Result.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using SimpleJSON;

public class RequestConsumeItem : SagaRequest {

    protected SafeString playerId = "";
    protected SafeString squadId = "";
    protected SafeString consumableItemId = "";
    protected Slots unitSlot;

    public ConsumeItemResult Result = null;

    public RequestConsumeItem() : base() {
    }

    public static RequestConsumeItem New(string pid, string sid, string eid, Slots uslot, RequestFinishedDelegate finished, RequestStartedDelegate started = null) {

        RequestConsumeItem r = new RequestConsumeItem();

        r.playerId = pid;
        r.squadId = sid;
        r.consumableItemId = eid;
        r.unitSlot = uslot;

        if (null != started) r.OnRequestStarted += started;
        if (null != finished) r.OnRequestFinished += finished;

        r.start();

        return r;
    }

    public override void send() {

        JSONClass json = new JSONClass();

        json.Add("pid", playerId.ToString());
        json.Add("squad", squadId.ToString());
        // The slot is sent as its string form by concatenating it with an empty string.
        json.Add("uslot", "" + unitSlot);
        json.Add("itemId", consumableItemId.ToString());

        RunJavaCode("requestConsumeItem", json, this);
    }

    public override void receive() {
        Result = deserializeCodeResult<ConsumeItemResult>();
    }

    /// <summary>
    /// The Db attributes map reply keys onto properties whose names differ: "item" fills
    /// itemChanged and "squadName" fills squadTitle.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(JSONClassConverter<ConsumeItemResult>))]
    public class ConsumeItemResult : DbBase {

        /// <summary>
        /// Both collections start as empty objects rather than null.
        /// </summary>
        public ConsumeItemResult() {
            units = new UnitInfoList();
            itemChanged = new InventoryItemInfoBox();
        }

        [Db("units")]
        public UnitInfoList units { get; set; }

        [Db("item")]
        public InventoryItemInfoBox itemChanged { get; set; }

        [Db("squadName")]
        public string squadTitle { get; set; }

    } // end inner class

}
