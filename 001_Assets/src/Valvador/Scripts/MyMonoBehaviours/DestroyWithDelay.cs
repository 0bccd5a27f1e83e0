/*
 * Destroys its whole GameObject once timeTotal seconds of scaled time have passed after
 * startAnimation, and does nothing until then. CreateOrAdd reuses an existing component, so
 * calling it again restarts the countdown with the new time.
 */
using UnityEngine;

public class DestroyWithDelay : MonoBehaviour
{
    public float timeTotal = 0.5f;
    private float timeElapsed;
    private bool animating;

    void Update()
    {
        if (animating)
        {
            timeElapsed += Time.deltaTime;

            float progress = Mathf.Clamp01(timeElapsed / timeTotal);

            if (progress == 1f)
            {
                animating = false;
                timeElapsed = 0f;
                // Removes the entire GameObject, not just this component.
                Destroy(gameObject);
            }
        }
    }

    public void startAnimation(float time)
    {
        timeElapsed = 0f;
        timeTotal = time;
        animating = true;
    }

    public static DestroyWithDelay CreateOrAdd(GameObject go, float time)
    {
        DestroyWithDelay script = go.GetComponent<DestroyWithDelay>();
        if (script == null)
        {
            script = go.AddComponent<DestroyWithDelay>();
        }
        script.startAnimation(time);
        return script;
    }
}
