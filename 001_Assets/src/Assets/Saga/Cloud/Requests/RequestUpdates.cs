/*
 * Downloads every document of the assets collection in game_db, page by page, and hands the
 * combined list to ResourceManager. send first asks for the document count. ProcessOnSuccess uses
 * pages == -1 to tell that reply apart from the page replies, computes the page count, then
 * requests pages one at a time. Each page reply queues the next request until the last page stores
 * the list and finishes the request.
 */
using UnityEngine;

using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

using Saga.Database.Entities;

public class RequestUpdates : SagaRequest
{
	public int itemsPerPage = 50;

	public int entries;
	public int pages;
	public int index;

	AssetBundleInfoList assetBundleList;

	public RequestUpdates()
	{
	}
	
	public static RequestUpdates New(RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestUpdates r = new RequestUpdates();
		if(started != null)	r.OnRequestStarted += started;
		if(finished != null) r.OnRequestFinished += finished;
		
		// Only Timeout is set, so without Repeat an exception fails the request at once instead of
		// restarting it.
		r.options = SagaRequest.Options.Timeout;
		r.start();
		return r;
	}

	public override void send()
	{
		assetBundleList = new AssetBundleInfoList();

		entries = 0;
		itemsPerPage = 50;
		// -1 marks that the count has not arrived yet, and resetting it here makes a restart begin
		// again from the count query.
		pages = -1;
		index = 0;
		
		requestPageCount();
	}

	void requestPageCount()
	{
		Saga.Cloud.storageService.FindAllDocumentsCount("game_db", "assets", this);
	}

	void requestPage(int idx)
	{
		Debug.LogWarning("Resources requesting page " + idx + "...");
		Saga.Cloud.storageService.FindAllDocuments("game_db", "assets", itemsPerPage, idx * itemsPerPage, this);
	}

	public override void ProcessOnSuccess(object response)
	{
		if(pages == -1)
		{
			App42Response apiResponse = response as App42Response;
			entries = apiResponse.GetTotalRecords();
			// This is the ceiling of the float quotient: 120 entries at 50 per page gives 2.4, so
			// 3 pages.
			pages = Mathf.CeilToInt(Mathf.Round(entries)/Mathf.Round(itemsPerPage));

			Debug.Log("Entries: "+entries+" Pages: "+pages);
			requestPage(0);
		}
		else
		{
			assetBundleList.AddRange(deserializeResult<AssetBundleInfoList,AssetBundleInfo>(response as Storage));

			index++;
			if(index < pages)
			{
				Debug.LogWarning("Resources requesting page " + index + "...");
				requestPage(index);
			}
			else
			{
				Debug.LogWarning("Resource info downloaded!");
				status = SagaRequest.Status.Received;
				ResourceManager.Instance.assets = assetBundleList;
				SagaRequestHandler.Instance.pop(this);
				callFinished();
			}
		}
	}
}
