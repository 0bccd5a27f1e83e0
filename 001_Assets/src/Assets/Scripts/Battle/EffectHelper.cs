/*
 * Drives one icon in the battle effect bar that stands for a group of effects sharing an icon.
 * Coroutines fade the icon and an overlay image: appear and dissappear change the icon's alpha and
 * its sibling order, and ping flashes the overlay once. When the GameObject is inactive the final
 * colour is set at once, because coroutines cannot run there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Saga.Database.Entities;

public class EffectHelper : MonoBehaviour
{
    public Image imageIcon;
    public Image imageIconOverlay;

    public bool isPermanent;
    public int index;
    public Text textDuration;

    public List<Effect> effects;
    
    public SpriteWithMask spriteWithMask;

    public void initWithSprite(Sprite sprite, Sprite alpha)
    {
        spriteWithMask.setSprites(sprite, alpha);
        imageIconOverlay.sprite = sprite;
        // Both images start fully transparent, so the icon stays hidden until appear is called.
        imageIconOverlay.color = new Color(1f, 1f, 1f, 0f);
        imageIcon.color = new Color(1f, 1f, 1f, 0f);
        textDuration.text = string.Empty;
    }

    public void updateEffectDuration()
    {
    }

    void OnDisable()
    {
        // A fade stopped part-way would leave a partial alpha, so both images are reset to
        // transparent when the object is disabled.
        StopAllCoroutines();
        this.imageIconOverlay.color = new Color(1f, 1f, 1f, 0f);
        this.imageIcon.color = new Color(1f, 1f, 1f, 0f);
    }

    // Effect methods
    public void addEffect(Effect effect)
    {
        if (effects == null)
        {
            effects = new List<Effect>();
        }
        // The same effect is kept only once.
        if (effects.Contains(effect))
        {
            Debug.LogWarning("Effect collection item allready contains effect!. Skipping...");
            return;
        }
        
        effects.Add(effect);
        // Only the first effect added decides whether the group is permanent.
        if (effects.Count == 1)
        {
            isPermanent = effect.isPermanent;
        }
        updateEffectDuration();
    }

    public void removeEffect(Effect effect)
    {
        if (effects != null)
        {
            effects.Remove(effect);
        }
    }

    public bool containsEffect(Effect effect)
    {
        return (effects != null) ? effects.Contains(effect) : false;
    }

    public void clearEffects()
    {
        if (effects != null)
        {
            effects.Clear();
        }
        isPermanent = false;
        imageIconOverlay.color = new Color(1f, 1f, 1f, 0f);
        imageIcon.color = new Color(1f, 1f, 1f, 0f);
    }

    public void ping()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Blink(0.5f));
        }
        else
        {
            Color newColor = new Color(1f, 1f, 1f, 0f);
            imageIconOverlay.color = newColor;
        }
    }

    public void appear()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Appear(0.1f));
        }
        else
        {
            Color newColor = new Color(1f, 1f, 1f, 1f);
            imageIcon.color = newColor;
        }

        // A shown icon moves to the first sibling position, while dissappear moves a hidden one to
        // the last.
        this.transform.SetAsFirstSibling();
    }

    public void dissappear()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Dissappear(0.1f));
        }
        else
        {
            Color newColor = new Color(1f, 1f, 1f, 0f);
            imageIcon.color = newColor;
        }

        this.transform.SetAsLastSibling();
    }

    private IEnumerator Blink(float aTime)
    {
        float t = 0f;
        while (t < 1)
        {
            // Alpha follows sin(t·π) over aTime seconds: 0 at the start, 1 halfway through and
            // back to 0 at the end.
            float sin = Mathf.Sin(t * Mathf.PI);
            Color newColor = new Color(1f, 1f, 1f, sin);
            imageIconOverlay.color = newColor;

            yield return null;
            // t grows by frame time divided by duration, so with aTime 0.5 at 60 frames per second
            // the blink lasts about 30 frames.
            t = t + (Time.deltaTime / aTime);
        }

        imageIconOverlay.color = new Color(1f, 1f, 1f, 0f);
    }

    private IEnumerator Appear(float aTime)
    {
        float t = 0f;
        while (t < 1)
        {
            Color newColor = new Color(1f, 1f, 1f, t);
            imageIcon.color = newColor;

            yield return null;
            t = t + (Time.deltaTime / aTime);
        }

        // The end alpha is set after the loop because the last value drawn inside it was below 1.
        imageIcon.color = new Color(1f, 1f, 1f, 1f);
    }

    private IEnumerator Dissappear(float aTime)
    {
        float t = 0f;
        while (t < 1)
        {
            Color newColor = new Color(1f, 1f, 1f, 1f - t);
            imageIcon.color = newColor;

            yield return null;
            t = t + (Time.deltaTime / aTime);
        }

        imageIcon.color = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Returns the largest durationElapsed among the effects, so 2 and 5 give 5; a permanent group
    /// or a missing list gives 0.
    /// </summary>
    public int getElapsedDuration()
    {
        if (effects != null && !isPermanent)
        {
            int elapsed = 0;
            foreach (var e in effects)
            {
                elapsed = Mathf.Max(e.durationElapsed, elapsed);
            }
            return elapsed;
        }
        return 0;
    }
}
