/*
 * Deactivates its GameObject after a delay, started either on enable when playOnStart is set or
 * through startAnimation and CreateOrAdd, which reuses an existing component and restarts the
 * timer.
 */
using UnityEngine;

public class DeactivateWithDelay : MonoBehaviour
{
    public float timeTotal = 0.5f;
    public bool playOnStart;
    public bool unscaledTime;
    private float timeElapsed;
    private bool animating;

    /// <summary>
    /// Each enable restarts the countdown, so an object shown again hides itself again.
    /// </summary>
    void OnEnable()
    {
        if (playOnStart)
        {
            timeElapsed = 0f;
            animating = true;
        }
    }

    void Update()
    {
        if (animating)
        {
            // Unscaled time keeps counting while Time.timeScale is 0.
            if (unscaledTime)
                timeElapsed += Time.unscaledDeltaTime;
            else
                timeElapsed += Time.deltaTime;

            // With timeTotal 0.5 and 0.2 s frames, elapsed time goes 0.2, 0.4, 0.6; that clamps to
            // 1, and the object is deactivated on the third frame.
            float progress = Mathf.Clamp01(timeElapsed / timeTotal);

            if (progress == 1f)
            {
                animating = false;
                timeElapsed = 0f;
                gameObject.SetActive(false);
            }
        }
    }

    public void startAnimation(float time)
    {
        timeElapsed = 0f;
        timeTotal = time;
        animating = true;
    }

    public static DeactivateWithDelay CreateOrAdd(GameObject go, float time)
    {
        DeactivateWithDelay script = go.GetComponent<DeactivateWithDelay>();
        if (script == null)
        {
            script = go.AddComponent<DeactivateWithDelay>();
        }
        script.startAnimation(time);
        return script;
    }
}
