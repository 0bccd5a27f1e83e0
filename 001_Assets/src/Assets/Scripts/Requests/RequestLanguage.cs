/*
 * Loads string-ID entries from the "lang" collection of "game_db" through App42 cloud storage and
 * hands them to a Saga request. New configures and starts a request, and its send passes the work
 * to a fresh RequestLanguageHelper acting as the App42 callback. The helper deserializes the
 * storage response and returns the list through OnStringIDsReceived, which marks the request
 * received, removes it from SagaRequestHandler and runs the finished callbacks.
 */
using System;
using UnityEngine;
using Saga;
using Saga.Database;
using Saga.Database.Entities;


	public class RequestLanguage : SagaRequest {
		protected string lang = null;

		public StringIDList stringIds;
		
		public RequestLanguage () : base()
		{}
		
		public static RequestLanguage New (string lang, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestLanguage request = new RequestLanguage();
			
			request.lang = lang;
            request.options = SagaRequest.Options.None;
			
			if (started != null) request.OnRequestStarted += started;
			if (finished != null) request.OnRequestFinished += finished;
			
			request.start();
			
			return request;
		}
		
		public void OnStringIDsReceived (StringIDList list) {
			stringIds = list;
			result = null;
			status = Status.Received;
			receive();
			// The request leaves the handler before the finished delegates run.
			SagaRequestHandler.Instance.pop(this);
			callFinished();
		}
		
		public override void send ()
		{
			status = SagaRequest.Status.None;
			stringIds = new StringIDList();
			RequestLanguageHelper helper = new RequestLanguageHelper();
			helper.Start(this);
		}
		
		public override void receive ()
		{
			Debug.Log("stringIds received!");
		}
	}
	
	public class RequestLanguageHelper : com.shephertz.app42.paas.sdk.csharp.App42CallBack {
		int entries = 0;
		int itemsPerPage = 50;
		int pages = 0;
		int index = 0;
		StringIDList stringIds;
		RequestLanguage request;

		public RequestLanguageHelper ()
		{
		}
		
		public void Start(RequestLanguage arequest) {
			request = arequest;
			
			entries = 0;
			itemsPerPage = 50;
			pages = 0;
			index = 0;
			stringIds = new StringIDList();
			
			pages = 1;
			// Since pages is already 1 when this response arrives, OnSuccess takes the else branch
			// and deserializes it as documents.
			Cloud.storageService.FindAllDocuments("game_db", "lang", 0, 0, this);	// Get entry count
		}
		
		public void OnException (System.Exception ex) {
			Debug.LogError("Language request failed: " + ex);
			// Failure still completes the request, handing back the empty list set in Start.
			request.OnStringIDsReceived(stringIds);
		}
		
		public void OnSuccess(object response) {
			if (pages == 0) { // getting entry count
				com.shephertz.app42.paas.sdk.csharp.App42Response storageApp42Response = response as com.shephertz.app42.paas.sdk.csharp.App42Response;
				entries = storageApp42Response.GetTotalRecords();
				// The page count is entries divided by itemsPerPage, rounded to nearest: 120
				// entries gives 2.4, so 2 pages.
				pages = Mathf.RoundToInt((Mathf.Round(entries) / Mathf.Round(itemsPerPage)));
				Debug.LogWarning("Language requesting page 0...");
				Cloud.storageService.FindAllDocuments("game_db", "lang", 0, 0, this);
				index = pages-1;
			} else {
				StringIDList results = SagaRequest.deserializeResult<StringIDList, StringID>(response as com.shephertz.app42.paas.sdk.csharp.storage.Storage);
				
				stringIds.AddRange(results.ToArray());	// add results
				
				Debug.LogWarning("Language downloaded!");
				request.OnStringIDsReceived(stringIds);
			}
		}
	}
