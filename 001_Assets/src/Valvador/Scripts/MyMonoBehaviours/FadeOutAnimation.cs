/*
 * Fades a GameObject's sprite and mesh renderers from the alpha each had when Start ran down to
 * zero. Start records one original alpha per renderer, from the inspector list or a recursive
 * hierarchy walk. Update then multiplies each alpha by one minus an eased progress value while a
 * fade runs. A fade starts only through startAnimation or CreateOrAdd and stops once progress
 * reaches 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadeOutAnimation : MonoBehaviour
{
    public float timeTotal = 0.5f;
    public bool autoRemove;
    private float timeElapsed;
    private bool animating;
    public List<Renderer> renderers;
    /// <summary>
    /// Kept index-aligned with renderers: entry i is the starting alpha of renderers[i], and Update
    /// reads both lists by the same index.
    /// </summary>
    private List<float> originalAlphas;

    void Start()
    {
        // An inspector-filled list is kept as is; other renderer types get alpha 1 only to hold
        // their slot, and Update never changes them.
        if (renderers != null && renderers.Count > 0)
        {
            originalAlphas = new List<float>();
            foreach(Renderer renderer in renderers)
            {
                if (renderer is SpriteRenderer)
                {
                    originalAlphas.Add((renderer as SpriteRenderer).color.a);
                }
                else if (renderer is MeshRenderer)
                {
                    originalAlphas.Add((renderer as MeshRenderer).material.color.a);
                }
                else
                {
                    originalAlphas.Add(1f);
                }
            }
        }
        else
        {
            renderers = new List<Renderer>();
            originalAlphas = new List<float>();
            parseRenderersAndAlphas(transform);
        }
    }

    /// <summary>
    /// This visits trs and all descendants recursively, collecting only sprite and mesh renderers;
    /// objects without one are skipped, but their children are still walked.
    /// </summary>
    void parseRenderersAndAlphas(Transform trs)
    {
        if (trs.GetComponent<Renderer>() is SpriteRenderer)
        {
            renderers.Add(trs.GetComponent<Renderer>());
            originalAlphas.Add((trs.GetComponent<Renderer>() as SpriteRenderer).color.a);
        }
        else if (trs.GetComponent<Renderer>() is MeshRenderer)
        {
            renderers.Add(trs.GetComponent<Renderer>());
            originalAlphas.Add((trs.GetComponent<Renderer>() as MeshRenderer).material.color.a);
        }
        foreach(Transform t in trs)
        {
            parseRenderersAndAlphas(t);
        }
    }

    void Update()
    {
        if (animating)
        {
            timeElapsed += Time.deltaTime;

            // With timeTotal 0.5 and 0.125 s elapsed, the ratio 0.25 eases to 0.15625, so an
            // original alpha of 0.8 becomes 0.8 × 0.84375 = 0.675. A time of 0 clamps to 1 on the
            // first frame with positive deltaTime.
            float progress = Mathf.Clamp01(timeElapsed / timeTotal);
            progress = Mathf.SmoothStep(0f, 1f, progress);

            for (int i = 0; i < renderers.Count; i++)
            {
                Renderer renderer = renderers[i];
                float originalAlpha = originalAlphas[i];
                if (renderer is SpriteRenderer)
                {
                    SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
                    spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, originalAlpha * (1f - progress));
                }
                else if (renderer is MeshRenderer)
                {
                    MeshRenderer meshRenderer = renderer as MeshRenderer;
                    meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, originalAlpha * (1f - progress));
                }
            }

            // Exact equality holds because SmoothStep of a clamped 1 is 1, leaving alpha at zero.
            // Destroy(this) removes just this component.
            if (progress == 1f)
            {
                animating = false;
                timeElapsed = 0f;
                if (autoRemove)
                    Destroy(this);
            }
        }
    }

    public void startAnimation(float time, bool remove = false)
    {
        timeElapsed = 0f;
        timeTotal = time;
        autoRemove = remove;
        animating = true;
    }

    /// <summary>
    /// Only one component is kept per object. A new one is started before its Start, which then
    /// reads the alphas to fade from.
    /// </summary>
    public static FadeOutAnimation CreateOrAdd(GameObject go, float time, bool remove = false)
    {
        FadeOutAnimation script = go.GetComponent<FadeOutAnimation>();
        if (script == null)
        {
            script = go.AddComponent<FadeOutAnimation>();
        }
        script.startAnimation(time, remove);
        return script;
    }
}
