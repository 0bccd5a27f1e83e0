/*
 * Shows one sprite from an indexed list as a skill icon, together with a frozen marker and an
 * overlay that blinks. setSkill records the chosen sprite in savedSprite. While the object is
 * active it only fires an animator trigger and leaves the images as they are. Otherwise it applies
 * the sprite at once. updateSprites copies savedSprite to both images and starts the blink.
 * setSpritesCount must have grown the list before setSprite writes to an index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class SkillHelper : MonoBehaviour
{
#pragma warning disable 0649
	public Image imageSkill;
	public Image imageOverlay;
	public Image imageFrozen;
#pragma warning restore 0649
	public List<Sprite> sprites;
	public Sprite savedSprite;

	public void updateSprites()
	{
		imageSkill.sprite = savedSprite;
		imageOverlay.sprite = savedSprite;
		blinkOnce();
	}

	public void setSkill(int index, bool frozen)
	{
		if (gameObject.activeInHierarchy) {
			imageFrozen.gameObject.SetActive(frozen);
		}
		if (sprites != null && sprites.Count > index) {
			if (imageSkill.sprite == sprites[index]) {
				return;
			}
			savedSprite = sprites[index];

			if (gameObject.activeInHierarchy) {
				Animator animator = GetComponent<Animator>();
				if (animator) {
					// Index 2 fires the "fade" trigger, and every other index fires "turn".
					if (index == 2) {
						animator.SetTrigger("fade");
					} else
						animator.SetTrigger("turn");
				}
			} else {
				imageSkill.sprite = savedSprite;
				imageOverlay.sprite = savedSprite;
			}
		} else {
			imageSkill.sprite = null;
			imageOverlay.sprite = null;
		}
	}

	public void clearSkill()
	{
		imageSkill.sprite = null;
	}

	public void setSpritesCount(int count)
	{
		if (sprites == null) {
			sprites = new List<Sprite>();
		}

		while (sprites.Count < count) {
			sprites.Add(null);
		}
	}

	public void setSprite(int index, Sprite sprite)
	{
		sprites[index] = sprite;
	}

	public void blinkOnce()
	{
		StartCoroutine(Blink(0.5f));
	}

	IEnumerator Blink(float aTime)
	{
		// t goes from 0 to 1 over aTime seconds of unscaled time, so with 0.5 the alpha sin(t·π)
		// peaks at 0.25 s and returns to 0 at 0.5 s.
		for (float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / aTime)
		{
			float k = Mathf.Sin(t * Mathf.PI);
			Color newColor = new Color(1.0f, 1.0f, 1.0f, k);
			imageOverlay.color = newColor;
			yield return null;
		}
	}
}
