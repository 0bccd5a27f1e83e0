/*
 * Shows one floating battle marker, an icon plus a number, for a single skill action and fades it
 * in and out over `time` seconds. initWithActionAndFlag picks the sprite and text from the perform
 * flags and the action's stat and effect, then resets `elapsed`. FixedUpdate reads that same
 * `elapsed` to set the alpha, and deactivates the object when the time runs out. Calling
 * initWithActionAndFlag again restarts the fade from zero.
 */
using UnityEngine;
using TMPro;
using SimpleJSON;
using Saga.Database.Entities;
using Saga.Common;

public class BattleActionHelper : MonoBehaviour {

	public TextMeshPro textMesh;
	public SpriteRenderer spriteRenderer;
	Color actualColor0;
	Color actualColor1;

	float elapsed;
	public float time = 1.0f;

	/// <summary>
	/// Ratio powers show fixedValue as a signed percent and ignore value, so fixedValue 0.25 with
	/// Increase gives "+25%" and with Decrease gives "-25%". Other powers show the rounded absolute
	/// value, so -12.6 gives "13". A result that rounds to zero returns an empty string, so no
	/// number is shown.
	/// </summary>
	string powerToString(SkillPower power, float value, SkillEffects effect) {
		if (power.isRatio) {
			int n = Mathf.RoundToInt(power.fixedValue*100);
			if (effect == SkillEffects.Increase || effect == SkillEffects.Heal) {
				return (n == 0)? "": "+" + n.ToString() + "%";
			} else {
				return (n==0)? "": "-" + n.ToString() + "%";
			}
		}
		int number = Mathf.RoundToInt(Mathf.Abs(value));
		return (number == 0)? "": "" + number;
	}

	public void initWithActionAndFlag(Action action, float value, SkillPerformFlag flag, SpriteManager manager) {
		// Every call sets both the scale and the color, so a crit look from an earlier call does
		// not carry over to the next one.
		if ((flag & SkillPerformFlag.Crit) != 0) {
			textMesh.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
			textMesh.color = new Color32(255,128,0,255);
		} else {
			textMesh.transform.localScale = Vector3.one;
			textMesh.color = new Color32(255,255,255,255);
		}

		// The flags are tested in a fixed order (Blocked, Resisted, Proc, Evaded) and the first
		// set bit wins, so an action flagged both Blocked and Evaded shows only the block icon.
		// Only the blocked case keeps the number and plays a sound.
		if ((flag & SkillPerformFlag.Blocked) != 0) {
			spriteRenderer.sprite = manager.findSpriteByName("block.png");
			textMesh.text = powerToString(action.Power, value, action.Effect);
			SoundManager.sharedManager.sfx.playSound (SoundLayers.UserInterface, "battle_blocked", 1);
		} else if ((flag & SkillPerformFlag.Resisted) != 0) {
			
			if (action.SubType == Saga.Common.SkillSubTypes.Physical) {
				spriteRenderer.sprite = manager.findSpriteByName("resist-physical.png");
			} else {
				spriteRenderer.sprite = manager.findSpriteByName("resist-elemental.png");
			}
			textMesh.text = "";
		} else if ((flag & SkillPerformFlag.Proc) != 0) {
			spriteRenderer.sprite = manager.findSpriteByName("no-proc.png");
			textMesh.text = "";
		} else if ((flag & SkillPerformFlag.Evaded) != 0) {
			spriteRenderer.sprite = manager.findSpriteByName("evade.png");
			textMesh.text = "";
		} else {
			// With no outcome flag set, the icon comes from the stat and effect pair: a heal or
			// increase on hit points, power or cooldown, or a decrease or reduce on power.
			if (action.Stats == Saga.Common.SkillStats.HitPoints && (action.Effect == Saga.Common.SkillEffects.Heal || action.Effect == Saga.Common.SkillEffects.Increase)) {
				spriteRenderer.sprite = manager.findSpriteByName("heal.png");
				textMesh.text = powerToString(action.Power, value, action.Effect);
			} else if (action.Stats == Saga.Common.SkillStats.Power && (action.Effect == Saga.Common.SkillEffects.Heal || action.Effect == Saga.Common.SkillEffects.Increase)) {
				spriteRenderer.sprite = manager.findSpriteByName("power-up.png");
				textMesh.text = powerToString(action.Power, value, action.Effect);
			} else if (action.Stats == Saga.Common.SkillStats.Power && (action.Effect == Saga.Common.SkillEffects.Decrease || action.Effect == Saga.Common.SkillEffects.Reduce)) {
				spriteRenderer.sprite = manager.findSpriteByName("power-down.png");
				textMesh.text = powerToString(action.Power, value, action.Effect);
			} else if (action.Stats == Saga.Common.SkillStats.Cooldown && (action.Effect == Saga.Common.SkillEffects.Heal || action.Effect == Saga.Common.SkillEffects.Increase)) {
				spriteRenderer.sprite = manager.findSpriteByName("extra-cooldown.png");
				textMesh.text = powerToString(action.Power, value, action.Effect);
			} else {
				// Any other pair shows no icon; actions with Duration.Next also show no text.
				if (action.Duration == Saga.Common.Duration.Next) {
					spriteRenderer.sprite = null;
					textMesh.text = "";
				} else {
					spriteRenderer.sprite = null;
					textMesh.text = powerToString(action.Power, value, action.Effect);
				}
			}
		}

		// Resetting `elapsed` restarts the fade curve in FixedUpdate.
		elapsed = 0;
		transform.localScale = Vector3.zero;

	}

	void FixedUpdate() {
		// sin(π·delta) rises from 0 to 1 at half of `time` and falls back to 0. For example, with
		// time 1 and elapsed 0.25, opacity is about 0.707 and the text alpha byte is 180.
		float delta = Mathf.Clamp01(elapsed / time);
		float opacity = Mathf.Sin(Mathf.PI * delta);

		Color32 color = textMesh.color;
		color.a = (byte)Mathf.RoundToInt(255 * opacity);
		textMesh.color = color;

		// The sprite is faded only when one was assigned; its color is reset to white at the
		// current opacity.
		if (spriteRenderer.sprite != null) {
			spriteRenderer.color = new Color(1,1,1,opacity);
		}

		elapsed += Time.fixedDeltaTime;

		// Once `time` has passed, the object deactivates itself, which stops further FixedUpdate
		// calls until it is activated again.
		if (elapsed > time) {
			elapsed = 0;
			gameObject.SetActive(false);
		}
	}

}
