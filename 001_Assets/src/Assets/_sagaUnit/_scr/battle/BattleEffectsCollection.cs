/*
 * Shows active battle effects as icons in a fixed row of slots, with one visual item for each
 * transform in slots. The item list is built lazily by initialize on the first addEffect call.
 * Each item's index field equals its position in items, and the lookups rely on that to map a
 * found effect back to a list position. Effects that agree on stat, effect kind and permanence
 * share one slot: addEffect reuses a slot that holds a matching effect, otherwise it takes the
 * first empty one. removeEffect resets a slot once its last effect is gone.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga.Common;

public class BattleEffectsCollection : MonoBehaviour {

	public GameObject prefabEffectCollectionItem;
	public Transform[] slots;
	public List<BattleEffectCollectionItem> items;

	/// <summary>
	/// Creates one item per slot transform, parents it there with zero local offset and unit scale,
	/// and resets it to an empty state: no sprites, a fully transparent lighten overlay and no
	/// duration text.
	/// </summary>
	private void initialize() {
		items = new List<BattleEffectCollectionItem>();
		for (int i = 0; i < slots.Length; i++) {
			var slot = slots[i];
			var go = (GameObject)GameObject.Instantiate(prefabEffectCollectionItem);
			var t = go.transform;
			t.parent = slot;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;

			var item = go.GetComponent<BattleEffectCollectionItem>();
			item.effects = new List<Effect>();
			item.spriteDefault.sprite = null;
			item.spriteLighten.sprite = null;
			item.spriteDefault.color = new Color(1f, 1f, 1f, 1f);
			item.spriteLighten.color = new Color(1f, 1f, 1f, 0f);
			item.textDuration.text = string.Empty;
			item.index = i;

			items.Add(item);
		}
	}

	private void Update() {
	}

	/// <summary>
	/// Picks the icon from the stat and the effect kind. A per-turn health effect gets the bleed
	/// icon, an instant one the extra-damage icon, and any other health effect the heal icon.
	/// Attack rate has its own icon. The attack stats get a debuff icon when per-turn and a buff
	/// icon when temporary. Every other combination falls back to the extra-damage icon, so the
	/// result is null only if that lookup also fails.
	/// </summary>
	private Sprite getIconForEffect(Effect effect) {
		Sprite sprite = null;
		
		switch (effect.action.Stats) {
			case SkillStats.HEALTH:
				if (effect.action.Effect == SkillEffects.PER_TURN) {
					sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectDebuffBleed");
				} else if (effect.action.Effect == SkillEffects.INSTANTLY) {
					sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectExtraDamage");
				} else {
					sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectHeal");
				}
				break;
			case SkillStats.ATTACK_RATE:
				sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectDebuffAttackRate");
				break;
			case SkillStats.ATTACK:
			case SkillStats.ATTACK_BLADE:
			case SkillStats.ATTACK_PIERCE:
			case SkillStats.ATTACK_SPELL:
			case SkillStats.ATTACK_HOLY:
			case SkillStats.ATTACK_UNHOLY:
				if (effect.action.Effect == SkillEffects.PER_TURN) {
					sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectDebuffAttack");
				} else if (effect.action.Effect == SkillEffects.TEMPORARY) {
					sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectBuffAttack");
				}
				break;
		}

		if (sprite == null) {
			sprite = SpriteManager.findManagerByNameOrAdd("effects").findSpriteByName("effectExtraDamage");
		}

		return sprite;
	}

	public void addEffect(int index, Effect effect) {
		if (items == null || (items != null && items.Count == 0)) {
			initialize();
		}

		var item = items[index];
		item.addEffect(effect);

		// Only the first effect in a slot sets its icon; later matching effects stack onto the
		// same slot without changing it.
		if (item.effects.Count == 1) {
			var icon = getIconForEffect(effect);
			if (icon != null) {
				item.spriteDefault.sprite = icon;
				item.spriteLighten.sprite = icon;
			} else {
				Debug.LogError("Couldn't find effect icon '" + effect.action.getSmallIcon() + "'");
			}
		}
	}

	public void removeEffect(int index) {
		if (index < items.Count) {
			var item = items[index];
			item.clearEffects();
			item.spriteDefault.sprite = null;
			item.spriteLighten.sprite = null;
			
			item.spriteDefault.color = new Color(1f, 1f, 1f, 1f);
			item.spriteLighten.color = new Color(1f, 1f, 1f, 0f);
			item.textDuration.text = string.Empty;
		}
	}

	/// <summary>
	/// Two effects match on stat, effect kind and permanence alone, so two separate per-turn health
	/// effects count as equal and land in the same slot. A null on either side never matches.
	/// </summary>
	private bool compareEffect(Effect e1, Effect e2) {
		if (e1 == null || e2 == null) {
			return false;
		}
		return (e1.action.Stats == e2.action.Stats && e1.action.Effect == e2.action.Effect && e1.isPermanent == e2.isPermanent);
	}

	private int findIndexByEffect(Effect effect) {
		foreach (var item in items) {
			if (item.effects != null) {
				foreach (var e in item.effects) {
					if (compareEffect(e, effect)) {
						return item.index;
					}
				}
			}
		}
		return -1;
	}

	private BattleEffectCollectionItem findEffectItem(Effect effect) {
		foreach (var item in items) {
			if (item.effects != null) {
				foreach (var e in item.effects) {
					if (compareEffect(e, effect)) {
						return item;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first slot whose item holds no effects, or -1 when none is free or items is
	/// empty.
	/// </summary>
	private int findAFreeIndex() {
		if (items.Count == 0) {
			return -1;
		}

		for (int i = 0; i < slots.Length; i++) {
			if (items[i].effects == null || (items[i].effects != null && items[i].effects.Count == 0)) {
				return i;
			}
		}

		return -1;
	}

	public void removeEffect(Effect effect) {
		var i = findIndexByEffect(effect);
		if (i != -1) {
			items[i].removeEffect(effect);

			// A slot that still holds other matching effects stays, and only its duration display
			// is refreshed.
			if (items[i].effects.Count == 0) {
				removeEffect(i);
			} else {
				items[i].updateEffectDuration();
			}
		}
	}

	public void addEffect(Effect effect) {
		if (items == null || (items != null && items.Count == 0)) {
			initialize();
		}

		// Search order matters: a slot already showing a matching effect wins over an empty one,
		// so equal effects stack instead of taking a second slot.
		var index = findIndexByEffect(effect);
		if (index == -1) {
			index = findAFreeIndex();
		}

		if (index != -1) {
			addEffect(index, effect);
		} else {
			Debug.LogWarning("No slots avaible for effect!");
		}
	}

	public void updateEffect(Effect effect) {
		var item = findEffectItem(effect);

		if (item != null) {
			item.updateEffectDuration();
		} else {
			Debug.LogWarning("Effect item NOT found!");
		}
	}

	/// <summary>
	/// Resets every slot to its empty state, one index per slot transform.
	/// </summary>
	public void clearEffects() {
		for (int i = 0; i < slots.Length; i++) {
			removeEffect(i);
		}
	}

}
