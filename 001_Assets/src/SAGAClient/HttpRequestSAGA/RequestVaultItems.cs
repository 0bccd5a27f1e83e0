/*
 * Server request that fetches a player's vault contents. It follows the same New, send and receive
 * pattern as the other vault requests, posting {"pid"} to "requestVaultItems" and parsing the
 * reply into Data, which holds the expansion cost, vault size and item list.
 */
using UnityEngine;
using SimpleJSON;
using System.ComponentModel;
using Saga;
using Saga.Database;

public class RequestVaultItems : SagaRequest {
	
	protected Saga.Security.SafeString playerId = string.Empty;

	public RequestVaultItems.Data data {
		get;
		private set;
	}

	public static RequestVaultItems New(
		string pid, 
		RequestFinishedDelegate finished, 
		RequestStartedDelegate started = null) {
		
		RequestVaultItems request = new RequestVaultItems();
		request.playerId = pid;
	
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

		this.RunJavaCode("requestVaultItems", json, this);
		
	}
	
	public override void receive() {
		this.data = this.deserializeCodeResult<RequestVaultItems.Data>();
	}

	[TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase {
		public Data() {
			// Starts with an empty list instead of null, so callers can iterate items without a
			// null check.
			this.items = new InventoryItemInfoList();
		}


		/// <summary>
		/// The cost to expand the vault, read from the "vcost" key.
		/// </summary>
		[Db("vcost")]
		public int VaultExpandCost { get; set; }

		/// <summary>
		/// The current vault capacity, read from the "vsize" key.
		/// </summary>
		[Db("vsize")]
		public int VaultSize { get; set; }

		[Db("items")]
		public InventoryItemInfoList items { get; set; }
	}
}
