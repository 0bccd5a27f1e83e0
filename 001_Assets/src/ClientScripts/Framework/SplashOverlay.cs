/*
 * Sprite cover that hides the screen while the view changes behind it; `self` points at the latest
 * awakened instance and is cleared when it is destroyed, and the renderer stays disabled whenever
 * no fade is running.
 */
using System.Collections;
using UnityEngine;

// A full-screen cover: fades in over half the time, raises OnSplashFull (the chamber swaps its view), fades out.
public class SplashOverlay : MonoBehaviour
{
    public static SplashOverlay self;

    public SpriteRenderer cover;

    public event ALTEVEL.voidEmpty OnSplashFull;

    void Awake()
    {
        self = this;
        cover.enabled = false;
    }

    void OnDestroy()
    {
        self = null;
    }

    public void Splash(float time)
    {
        // A call during a running splash cuts it short and starts again from transparent, so an
        // interrupted fade-in never raises its event.
        StopAllCoroutines();
        StartCoroutine(coSplash(time * 0.5f));
    }

    IEnumerator coSplash(float half)
    {
        cover.enabled = true;
        for (float t = 0; t < half; t += Time.deltaTime)
        {
            SetAlpha(t / half);
            yield return null;
        }
        // Pinned to exactly 1 because the loop stops before t reaches half; with a time of 0
        // neither loop runs and the event still fires at once.
        SetAlpha(1);
        if (OnSplashFull != null) OnSplashFull();
        for (float t = 0; t < half; t += Time.deltaTime)
        {
            SetAlpha(1 - t / half);
            yield return null;
        }
        cover.enabled = false;
    }

    void SetAlpha(float a)
    {
        Color c = cover.color;
        c.a = a;
        cover.color = c;
    }
}
