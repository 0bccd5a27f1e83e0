/*
 * Drives the pieces of a monster slot's overlay from plain values: each setter writes to its own
 * referenced UI piece and does nothing when that reference is unset, and the effect calls are
 * passed on to the EffectsHelper.
 */
using UnityEngine;
using UnityEngine.UI;

// The monster slot's overlay: health bar, cooldown, charge, boss mark, selection arrow, effects and messages
public class MonsterSlotHelper : MonoBehaviour
{
    public Canvas Canvas;
    public GameObject monsterBar;
    public Image imageHealth;
    public Text textCooldown;
    public GameObject groupIsCharged;
    public GameObject groupIconIsCharged;
    public GameObject[] bossMarks;
    public GameObject selectedArrow;
    public Animator imageBarOverlayAnim;
    public Animator animatorRoot;
    public Animator animatorImmune;
    public SlotShaker shaker;
    public EffectsHelper effectsHelper;
    public UIPanelMessages messages;

    public void setBossType(int bossType)
    {
        if (bossMarks == null) return;
        // Only the mark at index bossType stays active; a negative or too large index hides them
        // all.
        for (int i = 0; i < bossMarks.Length; i++)
        {
            if (bossMarks[i]) bossMarks[i].SetActive(i == bossType);
        }
    }

    public void setHealth(float actual, float total)
    {
        // Fill is the health ratio clamped to 0..1, e.g. 30 of 120 fills a quarter; a total of 0
        // or less empties the bar.
        if (imageHealth) imageHealth.fillAmount = total > 0 ? Mathf.Clamp01(actual / total) : 0;
    }

    public void setCooldown(int cooldown)
    {
        // A cooldown of zero or below shows no text.
        if (textCooldown) textCooldown.text = cooldown > 0 ? cooldown.ToString() : string.Empty;
    }

    public void setIsCharged(bool value)
    {
        if (groupIsCharged) groupIsCharged.SetActive(value);
    }

    public void addEffect(Effect effect)
    {
        if (effectsHelper) effectsHelper.addEffect(effect);
    }

    public void removeEffect(Effect effect)
    {
        if (effectsHelper) effectsHelper.removeEffect(effect);
    }

    public void updateEffect(Effect effect)
    {
        if (effectsHelper) effectsHelper.updateEffect(effect);
    }

    public void hide()
    {
        if (Canvas) Canvas.gameObject.SetActive(false);
    }

    public void show()
    {
        if (Canvas) Canvas.gameObject.SetActive(true);
    }
}
