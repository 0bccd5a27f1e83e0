/*
 * View for one unit slot in the battle UI: it holds references to the slot's UI pieces and offers
 * setters for health, cooldown, thumbnail, alive or dead state, selection, skill, effects, charge
 * bar and interactability. Its own state is small: the maximum health used for the HP mask, a
 * selection flag, and the last charge values it pushed to the bar. Effect and skill calls pass
 * straight through to their helpers.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotHelper : MonoBehaviour {

    public Image imageThumbnail;
    public Text textHealth;
    public ChargeBarHelper chargeBarHelper;
    public SkillHelper skillHelper;
    public Image imageDeath;
    public Image imageSelection;
    public Image imageInactive;
    public Image imageHpMask;
    public Selectable selector;
    public EffectsHelper effectsHelper;
    public SpriteWithMask spriteWithMaskCooldown;
    public UIPanelMessages panelMessages;
    public GameObject gameObjectRoot;
    public SlotShaker shaker;

    private bool selected;
    /// <summary>
    /// Defaults to 1, so setHealth has a divisor before setTotalHealth is first called.
    /// </summary>
    private float _MaxHealth = 1f;


    void Start() {
    }

    void Update() {
    }

    public void setTotalHealth(float health) {
        _MaxHealth = health;
    }

    /// <summary>
    /// Adding 0.5 before rounding shows fractional health rounded up, so 3.2 displays as 4. The
    /// mask fill runs opposite to the health ratio through SmoothStep: full health gives 0, half
    /// gives 0.5, and zero health gives a full mask of 1.
    /// </summary>
    public void setHealth(float health) {
        textHealth.text = Mathf.RoundToInt(health + 0.5f).ToString("0");

        float fill = Mathf.SmoothStep(1f, 0f, Mathf.Clamp01(health / _MaxHealth));
        imageHpMask.fillAmount = fill;
    }

    /// <summary>
    /// A cooldown of zero or less hides both the cooldown overlay and the inactive image. Otherwise
    /// the sprite and mask are looked up by the number's text, for example "3", in the sprite
    /// manager named "cooldown".
    /// </summary>
    public void setCooldown(int cooldown) {
        if (cooldown <= 0) {
            spriteWithMaskCooldown.gameObject.SetActive(false);
            spriteWithMaskCooldown.setSprites(null, null);
            imageInactive.gameObject.SetActive(false);
        } else {
            Sprite sprite;
            Sprite mask;
            SpriteManager.findManagerByName("cooldown").findSpriteAndMaskByName(
                cooldown.ToString(), out sprite, out mask
            );

            spriteWithMaskCooldown.setSprites(sprite, mask);
            spriteWithMaskCooldown.gameObject.SetActive(true);
            imageInactive.gameObject.SetActive(true);
        }
    }

    public void setThumbnail(Sprite sprite) {
        imageThumbnail.sprite = sprite;
    }

    public void setEmpty() {
        imageDeath.gameObject.SetActive(false);
        textHealth.text = "0";
        imageThumbnail.sprite = null;
        skillHelper.clearSkill();

        clearEffects();
    }

    /// <summary>
    /// A second call while already selected keeps the old color and only clears the EventSystem
    /// selection. SetAsLastSibling draws the selected slot above its siblings.
    /// </summary>
    public void setSelected(Color color) {
        if (!selected) {
            imageSelection.color = color;
            imageSelection.gameObject.SetActive(true);
            transform.SetAsLastSibling();
            selected = true;
        } else {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }
    }
    public void setDeselected() {
        if (selected) {
            imageSelection.gameObject.SetActive(false);
            selected = false;
        }
    }

    /// <summary>
    /// setCooldown(0) hides the inactive image, so the image is shown again after that call;
    /// swapping the two lines would leave a dead slot without it.
    /// </summary>
    public void setDead() {
        imageDeath.gameObject.SetActive(true);
        textHealth.text = string.Empty;
        setCooldown(0);
        imageInactive.gameObject.SetActive(true);
    }


    /// <summary>
    /// Shows the integer health as given, without the rounding that setHealth applies.
    /// </summary>
    public void setAlive(int health = 1) {
        imageDeath.gameObject.SetActive(false);
        textHealth.text = health.ToString();
        setCooldown(0);
        imageInactive.gameObject.SetActive(false);
    }

    public void addEffect(Effect effect) {
        effectsHelper.addEffect(effect);
    }

    public void removeEffect(Effect effect) {
        effectsHelper.removeEffect(effect);
    }

    public void updateEffect(Effect effect) {
        effectsHelper.updateEffect(effect);
    }

    public void clearEffects() {
        effectsHelper.clearEffects();
    }

    public void setSkill(int skillIndex, bool frozen) {
        skillHelper.setSkill(skillIndex, frozen);
    }

    private int _oldMax = -1;
    private int _oldActual = -1;
    /// <summary>
    /// Values are compared with the last ones sent so the bar is only touched on change. The -1
    /// initial values make the first call push both values. A change in max rebuilds the bar and
    /// then resends actual; a change in actual alone resends only the charge count.
    /// </summary>
    public void updateChargeValues(int actual, int max) {
        var bss = GetComponentInParent<BattleSlotUnit>();
        if (bss) {
        }
        if (max != _oldMax) {
            _oldMax = max;
            chargeBarHelper.setCount(max);
            _oldActual = actual;
            chargeBarHelper.setChargeCount(actual);
        }
        if (actual != _oldActual) {
            _oldActual = actual;
            chargeBarHelper.setChargeCount(actual);
        }
    }

    public void setInteractable() {
        selector.interactable = true;
    }

    public void setNotInteractable() {
        selector.interactable = false;
    }



}
