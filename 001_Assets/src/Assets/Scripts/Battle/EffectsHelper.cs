/*
 * Keeps the battle effect bar in step with active effects. It spawns one EffectHelper per group of
 * effects sharing a small icon and rate, and removes that helper when its last effect is gone.
 * Each operation first finds the group with findEffectItem and then forwards the call to it.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga.Database.Entities;

public class EffectsHelper : UISpawner
{
    public List<EffectHelper> items;

    void Awake()
    {
        // The list is created in Awake so it exists before any effect is added.
        this.initialize();
    }

    private void initialize()
    {
        items = new List<EffectHelper>();
        clear();
    }

    public void addEffect(Effect effect)
    {
        EffectHelper eitem = findEffectItem(effect);
        if (eitem != null)
        {
            eitem.addEffect(effect);
        }
        else
        {
            eitem = spawn<EffectHelper>(true);
            Sprite sprite, icon;
            // The icon and mask sprites come from the "effects" sprite manager, looked up by the
            // action's small icon name.
            getIconForEffect(effect, out sprite, out icon);
            eitem.initWithSprite(sprite, icon);
            eitem.addEffect(effect);
            items.Add(eitem);
        }
    }

    private void getIconForEffect(Effect effect, out Sprite coor, out Sprite alpha)
    {
        SpriteManager manager = SpriteManager.findManagerByNameOrAdd("effects");
        manager.findSpriteAndMaskByName(effect.action.getSmallIcon(), out coor, out alpha);
    }

    bool compareEffect(Effect e1, Effect e2)
    {
        if (e1 == null || e2 == null)
        {
            return false;
        }

        // Two effects share an icon only when both the icon name and the rate match, and a null
        // effect never matches.
        return e1.action.getSmallIcon() == e2.action.getSmallIcon() && e1.action.Rate == e2.action.Rate;
    }

    private EffectHelper findEffectItem(Effect effect)
    {
        foreach (EffectHelper helper in items)
        {
            if (helper.effects != null)
            {
                foreach (Effect e in helper.effects)
                {
                    if (compareEffect(e, effect))
                    {
                        return helper;
                    }
                }
            }
        }
        return null;
    }

    public void removeEffect(Effect effect)
    {
        EffectHelper eitem = findEffectItem(effect);
        if (eitem != null) 
        {
            eitem.removeEffect(effect);
            // Once the group is empty, its entry leaves items and its GameObject is removed
            // through the spawner.
            if (eitem.effects.Count == 0)
            {
                items.Remove(eitem);
                remove(eitem.gameObject);
            }
        }
    }

    public void pingEffect(Effect effect)
    {
        EffectHelper eitem = findEffectItem(effect);
        if (eitem != null)
        {
            eitem.ping();
        }
    }

    public void appearEffect(Effect effect)
    {
        EffectHelper eitem = findEffectItem(effect);
        if (eitem != null)
        {
            eitem.appear();
        }
    }

    public void dissappearEffect(Effect effect)
    {
        EffectHelper eitem = findEffectItem(effect);
        if (eitem != null)
        {
            eitem.dissappear();
        }
    }

    public void updateEffect(Effect effect)
    {
        EffectHelper eitem = findEffectItem(effect);
        if (eitem != null)
        {
            eitem.updateEffectDuration();
        }
        else 
        {
            Debug.LogWarning("Effect item NOT found!");
        }
    }

    public void clearEffects()
    {
        // Both the tracked list and the spawned objects are cleared.
        items.Clear();
        clear();
    }
}
