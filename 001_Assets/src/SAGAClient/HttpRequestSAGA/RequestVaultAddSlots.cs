/*
 * Server request that asks to add vault slots for a player. New stores the id, attaches the
 * callbacks and starts the request; send posts {"pid"} to the "requestVaultAddSlots" code, and
 * receive parses the reply into Data.
 */
using UnityEngine;
using SimpleJSON;
using System.ComponentModel;
using Saga;
using Saga.Database;


public class RequestVaultAddSlots : SagaRequest {
	
	protected Saga.Security.SafeString playerId = string.Empty;
	
	public RequestVaultAddSlots.Data data {
		get;
		private set;
	}
	
	public static RequestVaultAddSlots New(
		string pid, 
		RequestFinishedDelegate finished, 
		RequestStartedDelegate started = null) {
		
		RequestVaultAddSlots request = new RequestVaultAddSlots();
		request.playerId = pid;
		
		// Null callbacks are skipped rather than subscribed.
		if(started != null) {
			request.OnRequestStarted += started;
		}
		if(finished != null) {
			request.OnRequestFinished += finished;
		}
		
		request.start();
		
		return request;
	}
	
	public override void send() {
		
		JSONClass json = new JSONClass();
		json.Add("pid", playerId.ToString());

		this.RunJavaCode("requestVaultAddSlots", json, this);
		
	}
	
	public override void receive() {
		// Replaces data with the parsed result; it stays null until this runs.
		this.data = this.deserializeCodeResult<RequestVaultAddSlots.Data>();
	}

	[TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase {
		public Data()  {
		}

		/// <summary>
		/// The resulting slot count, read from the "sc" key.
		/// </summary>
		[Db("sc")]
		public int SlotsCount { get; set; }
	}
}
