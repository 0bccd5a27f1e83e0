/*
 * Asks the server to apply inventory items to the player's battle units. New snapshots every
 * battle slot into a NotifyBattleUnitData with its current HP, persistent effects, kills,
 * collected experience and alive flag. send builds the payload from the item counts, the player id
 * and those snapshots, and runs "requestInventoryUseItem".
 */
using System.Collections.Generic;
using ALTEVEL;
using SimpleJSON;
using Saga.Database.Entities;
using Saga.Common;
using Saga.Security;


public class RequestInventoryUseItem : SagaRequest
{
	protected SafeString playerId = string.Empty;
	/// <summary>
	/// Maps item id to the count to use.
	/// </summary>
	public Dictionary<string,int> items;
	protected NotifyBattleUnitDataList unitsDataList;

	public static RequestInventoryUseItem New(string pid, Dictionary<string,int> items, BattleSlots units, RequestFinishedDelegate finished, RequestStartedDelegate started = null ){
		RequestInventoryUseItem r = new RequestInventoryUseItem();
		r.playerId = pid;
		r.items = items;
		r.unitsDataList = new NotifyBattleUnitDataList();

		foreach (BattleSlotBase u in units) {

			PersistentStatList actStats = new PersistentStatList();
			// Stores the HP taken from statsRel, the unit's current stats.
			actStats.setStatValue(Saga.Common.SkillStats.HP, u.statsRel.HP);
			
			/* Save the effects that added information to the stats*/
			PersistentActionList persistent = new PersistentActionList();
			foreach(Effect ef in u.effects){
				if(ef.effectType == ActionType.Persistent){
					PersistentAction action = new PersistentAction();
					// Each persistent effect's action is copied by re-parsing its JSON and is
					// stamped with the effect's start value.
					action.Parse(ef.action.ToJSON);
					action.AppliedOn = ef.start;
					persistent.Add(action);
				}
			}
			
			/* adding the unit */
			r.unitsDataList.Add(new NotifyBattleUnitData(u.Entity.UnitID, u.Slot, actStats,persistent, u.kills, u.expCollected, u.Alive));
		}

		if(started!=null) r.OnRequestStarted += started;
		if(finished!=null) r.OnRequestFinished += finished;
		r.start();
		return r;
	}
	
	public override void send() {
		JArray itensArray = new JArray();
		foreach( KeyValuePair<string,int> item in items) {
			JSONClass itemData = new JSONClass();
			itemData["id"] = item.Key;
			// Each item becomes {"id": key, "cnt": count}, with the count sent as a string.
			itemData["cnt"] = item.Value.ToString();
			itensArray.Add(itemData);
		}

		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("items", itensArray);
		data.Add("unitsData",unitsDataList.ToJSON);

		Utils.print("RequestInventoryUseItem SEND DATA : " + data.ToString());
		RunJavaCode("requestInventoryUseItem", data, this);
	}
}
