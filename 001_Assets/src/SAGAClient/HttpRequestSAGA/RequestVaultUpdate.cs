/*
 * Server request that sends the full item layout of the vault and the inventory. The two
 * id-to-count dictionaries are captured in New, and send serializes each into an array of
 * {"id","cnt"} objects, the same keys ItemIDCount uses. Both arrays are posted with the player id
 * to "requestVaultUpdate". This class defines no receive override.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using Saga;

public class RequestVaultUpdate : SagaRequest {

	protected Dictionary<string, int> vault;
	protected Dictionary<string, int> inventory;
	
	protected Saga.Security.SafeString playerId = string.Empty;
	
	public RequestVaultUpdate() {
	}
	
	public static RequestVaultUpdate New(
		string pid, 
		Dictionary<string, int> vault, 
		Dictionary<string, int> inventory, 
		RequestFinishedDelegate finished, 
		RequestStartedDelegate started = null) {
		
		RequestVaultUpdate request = new RequestVaultUpdate();
		request.playerId = pid;
		// The dictionaries are stored by reference and read only when send runs, so changes made
		// before then are included.
		request.vault = vault;
		request.inventory = inventory;
		
		if(started != null) {
			request.OnRequestStarted += started;
		}
		if(finished != null) {
			request.OnRequestFinished += finished;
		}
		
		request.start();
		
		return request;
	}
	
	/// <summary>
	/// Both dictionaries must be non-null when send runs, because a foreach over null throws.
	/// </summary>
	public override void send() {
		
		JArray vaultItems = new JArray();
		foreach(KeyValuePair<string, int> idCount in this.vault) {

			JSONClass JSONitemIDCount = new JSONClass();
			JSONitemIDCount["id"] = idCount.Key;
			// Counts are sent as strings; for example, {"sword": 2} becomes
			// [{"id":"sword","cnt":"2"}].
			JSONitemIDCount["cnt"] = idCount.Value.ToString();
			
			vaultItems.Add(JSONitemIDCount);
		}
		
		JArray invItems = new JArray();
		foreach(KeyValuePair<string, int> idCount in this.inventory) {
			
			JSONClass itemIDCount = new JSONClass();
			itemIDCount["id"] = idCount.Key;
			itemIDCount["cnt"] = idCount.Value.ToString();
			invItems.Add(itemIDCount);
		}
		
		JSONClass json = new JSONClass();
		json.Add("pid", playerId.ToString());
		// The vault items go under "vlt" and the inventory items under "inv"; an empty dictionary
		// produces an empty array.
		json.Add("vlt", vaultItems);
		json.Add("inv", invItems);

		this.RunJavaCode("requestVaultUpdate", json, this);
		
	}
}
