/*
 * Groups the effects that share one on-screen effect icon. Whether the group is permanent is taken
 * from the first effect added. getElapsedDuration reports the largest turn counter among the
 * effects, and 0 for permanent groups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Saga.Common;

public class BattleEffectCollectionItem : MonoBehaviour
{
	public TMPro.TextMeshPro textDuration;

	public SpriteRenderer spriteDefault;
	public SpriteRenderer spriteLighten;
	public bool isPermanent = false;
	public int index;

	public List<Effect> effects;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void updateEffectDuration()
	{
		
	}

	public void addEffect(Effect effect)
	{
		if(effects == null)
			effects = new List<Effect>();

		// A duplicate is skipped with a warning and leaves isPermanent untouched.
		if(effects.Contains(effect))
		{
			Debug.LogWarning("Effect collection item allready contains effect!. Skipping...");
			return;
		}
		else
		{
			effects.Add(effect);
		}

		// Only the first effect sets isPermanent; effects added later never change it.
		if(effects.Count == 1)
		{
			isPermanent = effect.isPermanent;
		}

		updateEffectDuration();
	}

	public void removeEffect(Effect effect)
	{
		// Removing effects leaves isPermanent as it was, even when the list becomes empty; only
		// clearEffects resets it.
		if(effects != null)
			effects.Remove(effect);
	}

	public bool containsEffect(Effect effect)
	{
		if(effects != null)
			return effects.Contains(effect);
		else
			return false;
	}

	public void clearEffects()
	{
		if(effects != null)
			effects.Clear();

		isPermanent = false;
	}

	public int getElapsedDuration()
	{
		if(effects != null && !isPermanent)
		{
			// The maximum starts at 0, so -1 counters are ignored; for example, counters 2, 5 and
			// -1 give 5.
			int maxElapsed = 0;
			foreach(Effect e in effects)
				maxElapsed = Mathf.Max(e.durationElapsed, maxElapsed);

			return maxElapsed;
		}
		else
		{
			return 0;
		}
	}
}
