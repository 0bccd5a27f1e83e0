/*
 * Tracks in-flight cloud requests and lets a Unity component fail those that run too long.
 * SagaRequestHandler is a single shared instance. callRequestStarted fires the started hook and
 * then adds the request to its list, and callRequestFinished removes the request before firing the
 * finished hook. Each frame, SagaRequestComponent reads that list and, when timeout checks are
 * enabled, adds unscaled frame time to every sent request marked Timeout. It calls OnException
 * once a request reaches maxTimeForRequest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;

public class SagaRequestComponent : MonoBehaviour
{
	public static SagaRequestComponent Current = null;

	public int count = 0;

	public bool forceOverlay = false;

	/// <summary>
	/// Measured in seconds of unscaled time, so pausing via timeScale does not stop the clock.
	/// dontCheckTimeOut defaults to true, which skips the whole timeout loop in Update.
	/// </summary>
	public float maxTimeForRequest = 20;
	public bool dontCheckTimeOut = true;

	public void Awake() {
        Current = this;
	}
	
	private void Update() {
		count = SagaRequestHandler.Instance.requests.Count;
		
		if(!dontCheckTimeOut){
		// count is read before the loop, so the list can hold fewer entries than count by the time
		// a later index is reached.
		for(int i = 0; i < count; i++ ) {
			if(SagaRequestHandler.Instance.requests.Count <= i) {
				//an iteration above the request count, (some requests finished in the meantime)
				continue;
			}
			
			SagaRequest request = SagaRequestHandler.Instance.requests[i];
			
			if(request.status == SagaRequest.Status.Sent && ((request.options & SagaRequest.Options.Timeout) != SagaRequest.Options.None)) {
				request._timeRunning += Time.unscaledDeltaTime;

				// With the default limit of 20, a request at 20.01 seconds gets a WebException
				// carrying the localized timeout text.
				if(request._timeRunning >= maxTimeForRequest) {
					request.OnException(new System.Net.WebException(LocalLang.findTextWithStringId("txt_request_error_timeout")));
				}
			}
		}
		}
	}
}

public class SagaRequestHandler
{
	public List<SagaRequest> requests;
	public SagaRequestComponent currentComponent;
	
	public RequestStartedDelegate OnRequestStarted;
	public RequestFinishedDelegate OnRequestFinished;
	
	private SagaRequestHandler()
	{
		reset();
	}

	/// <summary>
	/// Built by the static initializer; its constructor runs reset, so UIErrorPanel is touched when
	/// the handler is first used.
	/// </summary>
	public static readonly SagaRequestHandler Instance = new SagaRequestHandler();
	
	public void callRequestStarted(SagaRequest request)
	{
		if(OnRequestStarted != null) OnRequestStarted(request);
		push(request);
	}
	
	public void callRequestFinished(SagaRequest request)
	{
        pop(request);
        if (OnRequestFinished != null) OnRequestFinished(request);
	}
	
	/// <summary>
	/// Swaps in a new empty list, which drops every tracked request without finishing it.
	/// </summary>
	public void reset()
	{
		requests = new List<SagaRequest>();

		UIErrorPanel.CheckSelf();
		UIErrorPanel.Current.reset();
	}
	
	public void sendRequest(SagaRequest request)
	{
		request.start();
	}
	
	public void push(SagaRequest request)
	{
		if(request != null)
			requests.Add(request);
	}
	
	public void pop(SagaRequest request)
	{
		if(request != null)
			requests.Remove(request);
	}
}
