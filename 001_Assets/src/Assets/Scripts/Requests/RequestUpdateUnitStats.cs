/*
 * Sends the current state of each unit in a set of battle slots to the server and receives the
 * updated unit list back. New converts each slot into a NotifyBattleUnitData entry before calling
 * start. send posts the player id and that list to the "requestUpdateUnitStats" server code.
 * receive parses the reply into UnitInfoClass in Result.
 */
using Saga.Common;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using SimpleJSON;
using UnityEngine;

public class RequestUpdateUnitStats : SagaRequest {

    protected SafeString playerId = "";
    protected NotifyBattleUnitDataList unitsDataList;

    public UnitInfoClass Result = null;

    public RequestUpdateUnitStats() : base() {
    }

    public static RequestUpdateUnitStats New(string pid, BattleSlots units, RequestFinishedDelegate finished,
		                          RequestStartedDelegate started = null) {
        RequestUpdateUnitStats r = new RequestUpdateUnitStats();

        r.playerId = pid;

        // parsing
        r.unitsDataList = new NotifyBattleUnitDataList();
        // Each slot adds one entry, in iteration order. The entry carries the unit id, slot,
        // actions, kills, collected experience and alive state, plus a stat list holding only hit
        // points taken from statsRel.HP.
        foreach (var useslot in units) {
            var resetList = new PersistentStatList();
            resetList.setStatValue(SkillStats.HitPoints, useslot.statsRel.HP);
            var actions = useslot.Entity.Actions;
            r.unitsDataList.Add(new NotifyBattleUnitData(useslot.Entity.UnitID, useslot.Slot, resetList, actions, useslot.kills, useslot.expCollected, useslot.Alive));
        }

        if (null != started) r.OnRequestStarted += started;
        if (null != finished) r.OnRequestFinished += finished;

        r.start();

        return r;
    }

    public override void send() {

        global::SimpleJSON.JSONClass json = new JSONClass();
        json.Add("pid", playerId.ToString());
        // The list is serialized here, at send time, not when it is built in New.
        json.Add("unitsData", unitsDataList.ToJSON);

        RunJavaCode("requestUpdateUnitStats", json, this);
    }

    public override void receive() {
        Result = deserializeCodeResult<UnitInfoClass>();
    }

    [System.ComponentModel.TypeConverter(typeof(JSONClassConverter<UnitInfoClass>))]
    public class UnitInfoClass : DbBase {

        public UnitInfoClass() {
            // units starts as an empty list rather than null.
            units = new UnitInfoList();
        }

        [Db("units")]
        public UnitInfoList units { get; set; }

    } // end inner class
}
