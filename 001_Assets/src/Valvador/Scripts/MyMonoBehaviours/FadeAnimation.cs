/*
 * Fades renderers relative to the alpha each had at Start. Start records base alphas for the
 * inspector-assigned renderers or, if none are set, for this transform and all its descendants.
 * Update scales each stored alpha by an eased progress, so fading out goes from base alpha to zero
 * and fading in from zero to base. startAnimation or CreateOrAdd begins a run, and autoRemove
 * destroys the component at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadeAnimation : MonoBehaviour
{
    public float timeTotal = 0.5f;
    public bool fadeIn = true;
    public bool autoRemove;
    public List<Renderer> renderers;
    /// <summary>
    /// Maps each renderer to the base alpha captured at Start; Update walks this dictionary, not
    /// the renderers list.
    /// </summary>
    public Dictionary<Renderer, float> alphas = new Dictionary<Renderer, float>();

    private float timeElapsed;
    private bool animating;

    /// <summary>
    /// TextMesh is tested before MeshRenderer because a text mesh draws through a MeshRenderer and
    /// keeps its own color. Other renderer types are left unchanged, and getAlpha returns 0 for
    /// them.
    /// </summary>
    public void setAlpha(Renderer renderer, float alpha)
    {
        if (renderer is SpriteRenderer)
        {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
        }
        else if (renderer.GetComponent<TextMesh>())
        {
            TextMesh text = renderer.GetComponent<TextMesh>();
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        }
        else if (renderer is MeshRenderer)
        {
            MeshRenderer meshRenderer = renderer as MeshRenderer;
            // Reading material gives this renderer its own material instance, so a shared material
            // is not altered.
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alpha);
        }
    }

    public float getAlpha(Renderer renderer)
    {
        if (renderer is SpriteRenderer)
        {
            SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
            return spriteRenderer.color.a;
        }
        else if (renderer.GetComponent<TextMesh>())
        {
            TextMesh text = renderer.GetComponent<TextMesh>();
            return text.color.a;
        }
        else if (renderer is MeshRenderer)
        {
            MeshRenderer meshRenderer = renderer as MeshRenderer;
            return meshRenderer.material.color.a;
        }

        return 0f;
    }

    void Start()
    {
        if (renderers != null && renderers.Count > 0)
        {
            foreach (Renderer renderer in renderers)
            {
                alphas[renderer] = getAlpha(renderer);
            }
        }
        else
        {
            renderers = new List<Renderer>();
            parseRenderersAndAlphas(transform);
        }
    }

    void parseRenderersAndAlphas(Transform trs)
    {
        if (trs.GetComponent<Renderer>() != null)
        {
            alphas[trs.GetComponent<Renderer>()] = getAlpha(trs.GetComponent<Renderer>());
        }

        foreach (Transform t in trs)
        {
            parseRenderersAndAlphas(t);
        }
    }

    void Update()
    {
        if (animating)
        {
            timeElapsed += Time.deltaTime;

            float progress = Mathf.Clamp01(timeElapsed / timeTotal);
            // Halfway through a fade-out, SmoothStep gives 0.5, which inverts to 0.5, so a
            // renderer stored at 0.8 gets 0.4; at the end it reaches 0.
            progress = Mathf.SmoothStep(0f, 1f, progress);
            if (!fadeIn)
                progress = 1 - progress;

            foreach (KeyValuePair<Renderer, float> alpha in alphas)
            {
                setAlpha(alpha.Key, alpha.Value * progress);
            }

            // The clamped final value was applied just above, so the run ends with alphas at full
            // base or at zero.
            if (timeElapsed >= timeTotal)
            {
                animating = false;
                timeElapsed = 0f;
                if (autoRemove)
                    Destroy(this);
            }
        }
    }

    public void startAnimation(bool aFadeIn, float time, bool remove = false)
    {
        fadeIn = aFadeIn;
        timeElapsed = 0f;
        timeTotal = time;
        autoRemove = remove;
        animating = true;
    }

    public static FadeAnimation CreateOrAdd(GameObject go, bool fadeIn, float time, bool remove = false)
    {
        FadeAnimation script = go.GetComponent<FadeAnimation>();
        if (script == null)
        {
            script = go.AddComponent<FadeAnimation>();
        }
        script.startAnimation(fadeIn, time, remove);
        return script;
    }
}
