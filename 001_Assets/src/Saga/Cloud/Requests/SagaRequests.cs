/*
 * Base request that wraps an App42 callback with status tracking, automatic retries and deferred
 * notifications. start assigns a fresh id, marks the request Sent and calls the overridden send.
 * The SDK then calls OnSuccess or OnException, which move status to Received, Canceled or Failed
 * and queue the matching handler onto IScene.ExecuteOnMainThread. Those handlers report to
 * SagaRequestHandler, log analytics and raise the caller's events, and the restart handler calls
 * start again. result holds either the response or the exception, and the deserialize helpers turn
 * Storage or JSON results into DbBase entities or DbTable lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

using SimpleJSON;

using Saga.Database;

public class SagaRequest : App42CallBack
{
    public enum Status
    {
        None,
        Sent,
        Received,
        Failed,
        Canceled
    }

    [Flags]
    public enum Options
    {
        None = 0,
        Show = 1,
        Timeout = 2,
        Repeat = 4,
        GiveUp = 8,
        OverlayMask = Show,
    }
    
    public const int HTTP_STATUS_REPEAT = 913;
    public const int HTTP_STATUS_MAINTENANCE = 880;

	public virtual string Title
	{
		get { return this.GetType().Name; }
	}
	
	public string id = string.Empty;
	public SagaRequest.Status status;
	/// <summary>
	/// By default all four flags are set, so requests retry on exception unless a subclass narrows
	/// options.
	/// </summary>
	public SagaRequest.Options options = SagaRequest.Options.Show | SagaRequest.Options.Timeout | SagaRequest.Options.Repeat | SagaRequest.Options.GiveUp;

	protected event RequestStartedDelegate OnRequestStarted;
	protected event RequestFinishedDelegate OnRequestFinished;
	
	#region Event Handlers
	private void SagaRequestStartedDelegate(SagaRequest request) {
		SagaRequestHandler.Instance.callRequestStarted(request);
		if(OnRequestStarted != null) OnRequestStarted(request);
	}
	
	private void SagaRequestReStartDelegate(SagaRequest request) {
		GameConsole.LogWarningFormat("Request {0} RESTARTED - {1}", new object[] { request.Title, request.ErrorMessage });
		
		SagaRequestHandler.Instance.callRequestFinished(request);

		request.start();
	}

	/// <summary>
	/// Runs from the queue once the request has ended, and first resets the retry count so the next
	/// start gets a full set of retries. A Failed request is reported to analytics as
	/// Title_appCode_httpCode, with both codes 0 when the result is not an App42Exception, and does
	/// not raise OnRequestFinished. Any other status, Canceled included, is logged as finished with
	/// its rounded running time and raises OnRequestFinished.
	/// </summary>
	private void SagaRequestFinishedDelegate(SagaRequest request) {
		resetRetryCount();
		
		if(request.status == SagaRequest.Status.Failed) {
			GameConsole.LogErrorFormat("Request {0} ERROR: {1}", new object[] {  request.Title, request.ErrorMessage });
			
			SagaRequestHandler.Instance.callRequestFinished(request);
			
			int appCode = 0;
			int httpCode = 0;
			
			App42Exception ex = request.getApp42Exception();
			if(ex != null) {
				appCode = ex.GetAppErrorCode();
				httpCode = ex.GetHttpErrorCode();
			}
			
			GoogleAnaliticsComponent.Instance.LogEvent("cloud", "failed", string.Format("{0}_{1}_{2}", request.Title,appCode, httpCode), 0L);
		}
		else {
			GameConsole.LogWarningFormat("Request {0} FINISHED: {1}", new object[] { request.Title, request.result != null ? request.result.ToString() : "<NO RESULT>" });
			
			int time = Mathf.RoundToInt(request._timeRunning);
			GoogleAnaliticsComponent.Instance.LogEvent("cloud", "succeed", request.Title,time);

			SagaRequestHandler.Instance.callRequestFinished(request);

			if(OnRequestFinished != null) OnRequestFinished(this);
		}
	}
	#endregion

	public void setFinishedDelegate(RequestFinishedDelegate _OnRequestFinished) {
		OnRequestFinished = _OnRequestFinished;
	}

	public SagaRequest() { }

	/// <summary>
	/// The three call methods do not run their handlers directly; each enqueues the handler paired
	/// with this request on IScene.ExecuteOnMainThread, so it runs when that queue is processed.
	/// </summary>
	protected void callStarted()
	{
		var tmp = new KeyValuePair<Action<SagaRequest>, SagaRequest>(SagaRequestStartedDelegate, this);
		IScene.ExecuteOnMainThread.Enqueue(tmp);
    }
	
	protected void callRestart()
	{
		var tmp = new KeyValuePair<Action<SagaRequest>, SagaRequest>(SagaRequestReStartDelegate, this);
		IScene.ExecuteOnMainThread.Enqueue(tmp);
    }
	
	protected void callFinished()
	{
        var tmp = new KeyValuePair<Action<SagaRequest>, SagaRequest>(SagaRequestFinishedDelegate, this);
        IScene.ExecuteOnMainThread.Enqueue(tmp);
    }
	
	/// <summary>
	/// Each start gets a new Guid id, which RunJavaCode sends as reqid, and clears the previous
	/// result before send issues the call; it returns true in every case.
	/// </summary>
	public bool start()
	{
		id = Guid.NewGuid().ToString();
		
		resetTimer();
		
		status = SagaRequest.Status.Sent;
		result = null;
		callStarted();
		send();
		
		return true;
	}
	
	/// <summary>
	/// Cancels only while Sent, so a request that already succeeded, failed or is waiting for a
	/// restart is left alone. The result becomes a WebException carrying localized text, which
	/// ErrorMessage then returns.
	/// </summary>
	public void end()
	{
		if(status == SagaRequest.Status.Sent) {
			status = SagaRequest.Status.Canceled;
			
			result = new System.Net.WebException(LocalLang.findTextWithStringId("txt_request_error_cancelled"));
			callFinished();
		}
	}
	
	virtual public void send()
	{
		
	}
	
	virtual public void receive()
	{
		
	}
	
	virtual public void restart()
	{
		start();
	}
	
	/// <summary>
	/// The Sent check drops responses that arrive after end() or after an exception has moved the
	/// status on. receive is the hook subclasses use to read result before the finished handlers
	/// run.
	/// </summary>
	virtual public void ProcessOnSuccess(object response)
	{
		if(status == SagaRequest.Status.Sent) {
			result = response;
			status = SagaRequest.Status.Received;
			
			receive();
			
			callFinished();
		}
	}
	
	/// <summary>
	/// Counts failures and returns false on the third one, resetting the count at that point. With
	/// Repeat set, the first and second exceptions restart the request and the third marks it
	/// Failed.
	/// </summary>
	private bool increaseRetryCount()
	{
		_restartedCount++;
		if (_restartedCount >= 3) {
			resetRetryCount();
			return false;
		}
		return true;
	}
	
	public void resetRetryCount()
	{
		_restartedCount = 0;
	}
	
	private void resetTimer()
	{
		_timeRunning = 0;
	}
	
	public void OnException(Exception ex)
	{
		id = string.Empty;
		
		// Status is set to Canceled before the restart is queued, so a late success for the old
		// call is ignored until start sets Sent again.
		if(status == SagaRequest.Status.Sent) {			
			if ((options & SagaRequest.Options.Repeat) == SagaRequest.Options.Repeat) {
				result = ex;
				
				if(increaseRetryCount()) {
					status = SagaRequest.Status.Canceled;
					
					callRestart();
				}
				else {
					status = SagaRequest.Status.Failed;
					callFinished();
				}
			}
			else {
				result = ex;

				status = SagaRequest.Status.Failed;

				callFinished();
			}
		}
	}
	
	public void OnSuccess(object response)
	{
		id = string.Empty;

		ProcessOnSuccess(response);
	}
	
	public float _timeRunning = 0;
	public int _restartedCount = 0;

	protected object result;
	
	public object getRawResult()
	{
		return result;
	}
	
	public App42Exception getApp42Exception()
	{
		return result as App42Exception;
	}
	
	/// <summary>
	/// Stamps build version, request id, debug flag and OS into the body, then invokes the named
	/// server code. A synchronous throw is routed through OnException, so it follows the same retry
	/// path as an asynchronous failure.
	/// </summary>
	public void RunJavaCode(string name, JSONClass jsonBody, App42CallBack callBack)
	{
		jsonBody["version"] = PlayerInfo.sharedInstance.BuildVersion;
		jsonBody["reqid"] = id;
		jsonBody["debug"] = "0";
		jsonBody["os"] = SystemInfo.operatingSystem;
		
		GameConsole.LogWarning(Title+"\n"+jsonBody.ToString());
		
		try {
			Saga.Cloud.RunJavaCode(name, jsonBody, callBack);
		}
		catch(Exception ex) {
			OnException(ex);
		}
	}
	
	/// <summary>
	/// Falls back to localized unknown-error text whenever result is not an Exception, for example
	/// after a success or when result is null.
	/// </summary>
	public string ErrorMessage
	{
		get
		{
			Exception ex = result as Exception;
			if(ex != null) return ex.Message;
			
			return LocalLang.findTextWithStringId("txt_request_error_unknown");
		}
	}
	
	/// <summary>
	/// Parses only the first document of a Storage result. It returns null when there is no
	/// Storage, no documents, or Parse fails.
	/// </summary>
	protected T deserializeResult<T>() where T : DbBase, new()
	{
		Storage storage = result as Storage;
		
		if(storage != null && storage.GetJsonDocList() != null && storage.GetJsonDocList().Count > 0) {
			Storage.JSONDocument first = storage.GetJsonDocList()[0];
			string json = first.GetJsonDoc();
			
			T deserialized = new T();
			if (deserialized.Parse(json))
				return deserialized;
		}
		
		return null;
	}
	
	public static T deserializeResult<T>(Storage storage) where T : DbBase, new()
	{
		if(storage != null && storage.GetJsonDocList() != null && storage.GetJsonDocList().Count > 0) {
			Storage.JSONDocument first = storage.GetJsonDocList()[0];
			string json = first.GetJsonDoc();
			
			T deserialized = new T();
			if (deserialized.Parse(json))
				return deserialized;
		}
		
		return null;
	}
	
	public static string getDocId(Storage storage)
	{
		if(storage != null && storage.GetJsonDocList() != null && storage.GetJsonDocList().Count > 0) {
			return storage.GetJsonDocList()[0].GetDocId();
		}

		return null;
	}
	
	/// <summary>
	/// Unlike deserializeResult, this always returns a new T. A result that is not a JSONClass is
	/// parsed as an empty JSONClass, and parse failures or exceptions are only logged.
	/// </summary>
	protected T deserializeCodeResult<T>() where T : DbBase, new()
	{
		JSONClass storage = result as JSONClass;
		if(storage == null) storage = new JSONClass();
		
		T deserialized = new T();
        try
        {
            if (!deserialized.Parse(storage))
                Debug.LogErrorFormat("Request '{0}' - Not deserialized!\nJSON:{1}\nError {2}", this.GetType().Name, storage.ToString(), deserialized.parseError);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.GetType().Name + " parse error : " + ex.Message);
        }
		return deserialized;
	}
	
	protected M deserializeResult<M,T>() where T : DbBase, new() where M : DbTable<T>, new()
	{
		return deserializeResult<M,T>(result as Storage);
	}
	
	/// <summary>
	/// Parses every document and skips those whose Parse fails, so the list may be shorter than the
	/// document list. With no documents it returns null rather than an empty list.
	/// </summary>
	public static M deserializeResult<M,T>(Storage storage) where T : DbBase, new() where M : DbTable<T>, new()
	{
		if(storage != null && storage.GetJsonDocList() != null && storage.GetJsonDocList().Count > 0) {
			M list = new M();
			
			foreach(Storage.JSONDocument doc in storage.GetJsonDocList())
			{
				string json = doc.GetJsonDoc();
				
				T deserialized = new T();
				if (deserialized.Parse(json))
					list.Add(deserialized);
			}
			
			return list;
		}
		
		return null;
	}
}
