/*
 * Sends the player's shop purchases to the server. New stores the player id and two id-to-count
 * dictionaries, then starts the request. send turns each dictionary into a JSON array of id/count
 * objects and places them under "items" and "epacks", next to "pid".
 */
using UnityEngine;
using Saga.Security;
using System.Collections.Generic;

public class RequestShopItemsSave : SagaRequest
{
	protected SafeString playerId = string.Empty;
	
	protected Dictionary<string,int> boughtItems;
	protected Dictionary<string,int> boughtEssPacks;
	
	public RequestShopItemsSave()
	{
		
	}

	public static RequestShopItemsSave New(string pid, Dictionary<string,int> boughtItems, Dictionary<string,int> boughtEssPacks, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestShopItemsSave request = new RequestShopItemsSave ();
		
		request.playerId = pid;
		request.boughtItems = boughtItems;
		request.boughtEssPacks = boughtEssPacks;

		if(started != null)
			request.OnRequestStarted += started;

		if(finished != null)
			request.OnRequestFinished += finished;
		
		request.start ();

		return request;
	}
	
	public override void send ()
	{
		SimpleJSON.JArray items = new SimpleJSON.JArray();

		// Each entry becomes {"id": key, "c": count as text}, e.g. key "a" with 3 becomes
		// {"id":"a","c":"3"}; both dictionaries must be non-null when send runs, since foreach
		// over null throws.
		foreach(KeyValuePair<string,int> item in boughtItems)
		{
			SimpleJSON.JSONClass invItem = new SimpleJSON.JSONClass ();

			invItem.Add("id",new SimpleJSON.JSONData(item.Key));
			invItem.Add("c",new SimpleJSON.JSONData(item.Value.ToString()));

			items.Add(invItem);
		}
		
		
		SimpleJSON.JArray epacks = new SimpleJSON.JArray ();

		foreach(KeyValuePair<string,int> pack in boughtEssPacks)
		{
			SimpleJSON.JSONClass _pack = new SimpleJSON.JSONClass ();
			
			_pack.Add("id",new SimpleJSON.JSONData(pack.Key));
			_pack.Add("c",new SimpleJSON.JSONData(pack.Value.ToString()));
			
			epacks.Add(_pack);
		}


		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass ();

		// playerId is a SafeString, so it is converted with ToString before being added.
		json.Add ("pid",playerId.ToString());
		json.Add ("items", items);
		json.Add ("epacks", epacks);

		RunJavaCode ("requestSaveShopItems", json, this);
	}
}
