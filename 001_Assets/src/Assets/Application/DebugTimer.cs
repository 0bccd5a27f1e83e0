/*
 * Measures first-start timings and sends them to analytics and the log: the total time from
 * StartRecording to FinishAndSend, and the summed time spent in server requests. State lives in a
 * lazily loaded singleton, which listens to request and scene-transition events only between those
 * two calls.
 */
using UnityEngine;
using System;

public class DebugTimer : MonoBehaviour
{
    private static DebugTimer _instance = null;

    public static DebugTimer Instance
    {
        get
        {
            if (_instance == null)
            {
                // The instance is loaded from the resource named _DebugTimer on first access and
                // kept across scene loads.
                _instance = Resources.Load<DebugTimer>("_DebugTimer");
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public bool active = true;

    public DateTime dateTimeStart;
    public DateTime dateTimeStartTransitionToBattle;
    public TimeSpan durationRequests;
    public TimeSpan durationTotal;

    public DateTime requestStartedTime;

    public static void StartRecording()
    {
        DebugTimer.Instance.dateTimeStart = DateTime.Now;
        DebugTimer.Instance.durationRequests = TimeSpan.Zero;
        DebugTimer.Instance.durationRequests = TimeSpan.Zero;

        // Each handler is removed before it is added, so calling StartRecording more than once
        // does not subscribe twice.
        SceneManager.sharedManager.OnSceneTransitionBegin -= SharedManager_OnSceneTransitionBegin;
        SceneManager.sharedManager.OnSceneTransitionBegin += SharedManager_OnSceneTransitionBegin;

        SagaRequestHandler.Instance.OnRequestStarted -= DebugTimer.Instance.OnRequestStarted;
        SagaRequestHandler.Instance.OnRequestFinished -= DebugTimer.Instance.OnRequestFinished;
        SagaRequestHandler.Instance.OnRequestStarted += DebugTimer.Instance.OnRequestStarted;
        SagaRequestHandler.Instance.OnRequestFinished += DebugTimer.Instance.OnRequestFinished;
    }

    static void SharedManager_OnSceneTransitionBegin(string sceneName)
    {
        if (sceneName == SceneIDs.PVE)
        {
            DebugTimer.Instance.dateTimeStartTransitionToBattle = DateTime.Now;
        }
    }

    public static void FinishAndSend()
    {
        DebugTimer.Instance.durationTotal = DateTime.Now - DebugTimer.Instance.dateTimeStart;
        System.TimeSpan durationUntilBattleComplete = DateTime.Now - DebugTimer.Instance.dateTimeStartTransitionToBattle;

        float floatValue = (float)DebugTimer.Instance.durationRequests.TotalSeconds;
        // Negative durations are clamped to zero before they are logged.
        if (floatValue < 0f) floatValue = 0f;
        GoogleAnaliticsComponent.Instance.LogEvent("timings", "first_start_combined_requests_time", floatValue.ToString(), 0L);
        Debug.LogFormat("FIRST_START_COMBINED_REQUESTS_TIME: {0}", floatValue);

        floatValue = (float)DebugTimer.Instance.durationTotal.TotalSeconds;
        if (floatValue < 0f) floatValue = 0f;
        GoogleAnaliticsComponent.Instance.LogEvent("timings", "first_start_until_tutorial_battle_time", floatValue.ToString(), 0L);
        Debug.LogFormat("FIRST_START_UNTIL_TUTORIAL_BATTLE_TIME: {0}", floatValue);

        SagaRequestHandler.Instance.OnRequestStarted -= DebugTimer.Instance.OnRequestStarted;
        SagaRequestHandler.Instance.OnRequestFinished -= DebugTimer.Instance.OnRequestFinished;
        SceneManager.sharedManager.OnSceneTransitionBegin -= SharedManager_OnSceneTransitionBegin;

        // Clearing the instance makes the next access load a fresh one with reset fields.
        _instance = null;
    }

    void OnRequestStarted(SagaRequest request)
    {
        // Only one start time is kept, so with overlapping requests each finish is measured from
        // the most recent start.
        requestStartedTime = DateTime.Now;
    }

    void OnRequestFinished(SagaRequest request)
    {
        durationRequests += DateTime.Now - requestStartedTime;
    }
}
