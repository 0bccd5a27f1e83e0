/*
 * Shows an action's perform flags as floating text, tinted by outcome. The text keeps a steady
 * color for the first three quarters of `time`, then fades to transparent, and the object then
 * deactivates. initWithActionAndFlag sets the text, picks the colors and resets `elapsed`, which
 * FixedUpdate advances.
 */
using UnityEngine;
using TMPro;
using SimpleJSON;
using Saga.Database.Entities;
using Saga.Common;

public class BattleActionTextHelper : MonoBehaviour {

	public TextMeshPro textMesh;
	public Color colorDamage;
	public Color colorHeal;
	public Color colorBuff;
	public Color colorDebuff;
	public Color colorStatus;
	Color actualColor0;
	Color actualColor1;

	float elapsed;
	public float time = 1.0f;

	public void initWithActionAndFlag(Action action, float value, SkillPerformFlag flag) {
		value = Mathf.Abs(value);
		// "Default" in the flag's text is replaced by the rounded absolute value and each comma
		// starts a new line, so the flag text "Default" with value -37.4 becomes "37".
		textMesh.text = flag.ToString().Replace("Default", Mathf.RoundToInt(value).ToString()).Replace(",", "\n");

		if ((flag & SkillPerformFlag.Crit) != 0) {
			actualColor0 = Color.white;
		} else if ((flag & SkillPerformFlag.Default) != 0) {
			if (action.Stats == Saga.Common.SkillStats.HitPoints) {
				if (action.Effect == Saga.Common.SkillEffects.Decrease || action.Effect == Saga.Common.SkillEffects.Reduce) {
					actualColor0 = colorDamage;
				} else {
					actualColor0 = colorHeal;
				}
			}
		} else {
			actualColor0 = colorStatus;
		}

		// The end color is the start color with zero alpha, so the lerp only fades the text out.
		actualColor1 = new Color(actualColor0.r, actualColor0.g, actualColor0.b, 0);
		elapsed = 0;
	}

	void FixedUpdate() {
		float delta = Mathf.Clamp01(elapsed / time);

		float timeColor = 0;
		const float change = 0.75f;

		// timeColor stays 0 until delta passes 0.75 and then ramps to 1; for example, delta 0.875
		// gives 0.5.
		if (delta > change) {
			timeColor = (delta - change) / (1 - change);
		}

		textMesh.faceColor = Color.Lerp(actualColor0, actualColor1, timeColor);

		elapsed += Time.fixedDeltaTime;

		if (elapsed > time) {
			elapsed = 0;
			gameObject.SetActive(false);
		}
	}

}
