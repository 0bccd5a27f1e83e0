/*
 * Calls a named method on its GameObject through SendMessage once a delay has passed, optionally
 * with one argument, and can remove itself afterwards. CreateOrAdd reuses an existing component,
 * so a second call restarts the timer and replaces the pending method instead of queuing another.
 */
using System;
using UnityEngine;

public class CallWithDelay : MonoBehaviour
{
    public float timeTotal = 0.5f;
    public bool autoRemove;
    private float timeElapsed;
    private bool animating;
    public string methodName;
    public System.Object value;

    void Update()
    {
        if (animating)
        {
            timeElapsed += Time.deltaTime;

            // SmoothStep clamps its input, so progress becomes exactly 1 once timeElapsed reaches
            // timeTotal; the easing changes no timing.
            float progress = Mathf.SmoothStep(0, 1, timeElapsed / timeTotal);
            progress = Mathf.Clamp01(progress);

            if (progress == 1f)
            {
                animating = false;
                timeElapsed = 0f;

                // A null value sends the message with no argument.
                if (value != null)
                    gameObject.SendMessage(methodName, value);
                else
                    gameObject.SendMessage(methodName);

                if (autoRemove)
                    Destroy(this);
            }
        }
    }

    public void startAnimation(string methodN, System.Object obj, float time, bool remove = false)
    {
        timeElapsed = 0f;
        timeTotal = time;
        autoRemove = remove;
        animating = true;
        methodName = methodN;
        value = obj;
    }

    public static CallWithDelay CreateOrAdd(GameObject go, string methodN, System.Object obj, float time, bool remove = false)
    {
        CallWithDelay script = go.GetComponent<CallWithDelay>();
        if (script == null)
        {
            script = go.AddComponent<CallWithDelay>();
        }
        script.startAnimation(methodN, obj, time, remove);
        return script;
    }
}
