/*
 * Fades a UI Image's alpha between two values over a given unscaled time. Instances are registered
 * in a static dictionary under their GameObject name and are looked up with find. startFadeTo
 * stops any current fade, attaches the given callbacks, fires the started callback at once and
 * detaches it. Update then interpolates alpha. stopFade fires and detaches the finished callback,
 * and it deactivates the object when the target alpha is 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FadeScreenAnimation : MonoBehaviour {
    public Image image;

    public Color baseColor;
    
    [HideInInspector]
    public float timeElapsed = 0f;
    [HideInInspector]
    public float timeTotal = 1f;
    
    public float alpha = 1f;
    public float alphaFrom = 0f;
    public float alphaTo = 1f;

    public bool isFading = false;

    private string fadeTag;

    private OverlayFadeCallback pendingFinished;

    public delegate void OverlayFadeCallback(string aTag);

    public event OverlayFadeCallback OnStarted;
    public event OverlayFadeCallback OnFinished;


    // STATIC
    public static Dictionary<string, FadeScreenAnimation> Instance = null;
    public static FadeScreenAnimation find(string key) {
        if (Instance == null) {
            return null;
        }
        if (!Instance.ContainsKey(key)) {
            return null;
        }
        return Instance[key];
    }

    void Awake() {
        if (Instance == null) {
            Instance = new Dictionary<string, FadeScreenAnimation>();
        }
        // A later object with the same name replaces the earlier entry.
        Instance[this.gameObject.name] = this;
        
        this.gameObject.SetActive(true);

        if (image) {
            image.color = baseColor;
        }
    }

    void OnDestroy() {
        Instance = null;

        OnStarted = null;
        OnFinished = null;
    }

    void Update() {
        if (isFading) {
            timeElapsed = timeElapsed+Time.unscaledDeltaTime;

            // Progress is clamped to 0..1. For example, a fade from 0 to 1 over 2 s gives alpha
            // 0.25 after 0.5 s.
            float curvePos = Mathf.Clamp01(timeElapsed/timeTotal);
            
            alpha = Mathf.Lerp(alphaFrom, alphaTo, curvePos);
            image.color = new Color(
                      baseColor.r,
                      baseColor.g,
                      baseColor.b, 
                      alpha
                      );
            
            // Clamping makes the final frame land exactly on 1, which ends the fade.
            if (curvePos == 1) {
                stopFade();
            }
        }
    }

    public void stopFade() {
        callFinished();
        // Only the callback registered by the latest startFadeTo is detached. Other OnFinished
        // subscribers remain.
        OnFinished -= pendingFinished;
        pendingFinished = null;

        timeElapsed = 0f;
        isFading = false;

        if (alphaTo == 0f) {
            this.gameObject.SetActive(false);
        }

    }

    public void startFadeFromTo(float nowValue, float newValue, float dt, OverlayFadeCallback started, OverlayFadeCallback finished, string aTag) {
        alphaFrom = nowValue;
        // The image's alpha is set first because startFadeTo reads its starting alpha from the
        // image, not from alphaFrom.
        image.color = new Color(image.color.r, image.color.g, image.color.b, nowValue);
        startFadeTo(newValue, dt, started, finished, aTag);
    }

    public void startFadeTo(float newValue, float dt, OverlayFadeCallback started, OverlayFadeCallback finished, string aTag) {
        if (this.gameObject.activeSelf) {
            // stopFade runs whenever the object is active, even with no fade in progress, so
            // OnFinished subscribers are called then too.
            stopFade();
        }

        this.gameObject.SetActive(true);

        fadeTag = aTag;

        if (started != null) {
            OnStarted += started;
        }
        if (finished != null) {
            OnFinished += finished;
            pendingFinished = finished;
        }

        alphaFrom = image.color.a;
        alphaTo = newValue;
        timeTotal = dt;

        timeElapsed = 0;
        isFading = true;

        callStarted();
        // The started callback is one-shot: it is fired once and then detached.
        OnStarted -= started;
    }

    void callStarted() {
        if (OnStarted != null)
            OnStarted(fadeTag);
    }

    void callFinished() {
        if (OnFinished != null)
            OnFinished(fadeTag);
    }
}
