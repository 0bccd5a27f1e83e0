/*
 * Darkens or lightens the whole screen by drawing a black-tinted texture over it on each GUI pass,
 * animating the tint's alpha over time. A fade is started with a target alpha, a duration in
 * seconds and a tag. Update moves alpha linearly toward the target. Once the duration has passed,
 * stopFade hands the tag to every registered finish callback.
 */
using UnityEngine;

#region FADING CLASS

public delegate void OverlayFadeCallback(string fadeTag);

#endregion

public class BattleOverlay : MonoBehaviour {
    /// <summary>
    /// Set on Awake to the instance that awoke last, and null again after OnDestroy.
    /// </summary>
    public static BattleOverlay Instance = null;

    private string currentFadeTag;
    private float timeElapsed;

    public float alphaFrom;
    private float timeTotal = 1f;
    public float alpha = 1f;
    public float alphaTo = 1f;

    public Texture2D pointTexture;
    
    private bool fading = true;

    private event OverlayFadeCallback OnStarted;
    private event OverlayFadeCallback OnFinished; 

    #region INITIALIZE

    void Awake() {
        Instance = this;
    }
    
    void OnDestroy() {
        Instance = null;
        OnStarted = null;
        OnFinished = null;
    }

    #endregion

    #region MAIN BODY

    void Update() {
        if (fading) {
            timeElapsed += Time.deltaTime;
            // For example, 0.5 s into a 2 s fade from 1 to 0 gives 0.25 and an alpha of 0.75. A
            // zero duration makes the ratio infinite, which clamps to 1.
            float factor = Mathf.Clamp01(timeElapsed / timeTotal);
            alpha = Mathf.Lerp(alphaFrom, alphaTo, factor);

            if (factor == 1) {
                stopFade();
            }
        }
    }

    void OnGUI() {
        GUI.color = new Color(0f, 0f, 0f, alpha);
        GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), pointTexture);
        // Restores the tint so later GUI drawing is not darkened.
        GUI.color = Color.white;
    }

    #endregion

    #region ANIMATIONS

    //This notifies the callbacks
    public void stopFade() {
        callFinished(currentFadeTag);
        currentFadeTag = string.Empty;

        //Reset the variables
        timeElapsed = 0f;

        fading = false;
    }

    public void startFadeFromTo(float nowValue, float newValue, float dt, string fadeTag) {
        alphaFrom = nowValue;
        alpha = nowValue;
        startFadeTo(newValue, dt, fadeTag);
    }

    public void startFadeTo(float newValue, float dt, string fadeTag) {
        // While the component is enabled, finish callbacks fire with the old tag before the new
        // fade replaces it.
        if (enabled) {
            stopFade();
        }

        currentFadeTag = fadeTag;
        
        alphaFrom = alpha;
        alphaTo = newValue;
        timeTotal = dt;
        timeElapsed = 0f;

        fading = true;

        callStarted(currentFadeTag);
    }

    public void callStarted(string fadeTag) {
        if (OnStarted != null) {
            OnStarted(fadeTag);
        }
    }

    public void callFinished(string fadeTag) {
        if (OnFinished != null) {
            OnFinished(fadeTag);
        }
    }

    #endregion

    public void addFinishNotofication(OverlayFadeCallback callback) {
        if (callback != null) {
            OnFinished += callback;
        }
    }
    public void addStartedNotofication(OverlayFadeCallback callback) {
        if (callback != null) {
            OnStarted += callback;
        }
    }
}
