/*
 * Dialog showing one battle unit's name, level, health, race, class, stats, tier badge and
 * thumbnail, plus a tabbed list of skills, perks or active effects. OnOpenned takes the unit from
 * BattlePanelUnitInfo.LastSelectedUnit and calls init. init fills the fixed fields, then selects
 * the skills tab. OnTabChanged clears the spawner and spawns one UISkillInfo row per entry of that
 * tab. The unit is kept in selectedUnit for later tab rebuilds, and the tab index is stored in a
 * static on BattlePanelUnitInfo. Effects pass through willShowEffect, which drops duplicates and
 * expired timed actions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Saga.Database.Entities;

public class UIPanelMonsterInfo : PanelDialog
{
  
  public Image imageUnitThumbnail;
  public Image imageUnitHp;
  public SpriteWithMask spriteWithMaskTier;
  public Text textUnitTitle;
  public Text textUnitLevel;
  public Text textHP;
  public Text textHPTotal;
  public Text textRace;
  public Text textClass;

  public Text textSTR;
  public Text textINT;
  public Text textDEX;
  public Text textVIT;

  public Text[] statsLabels;

  public Toggle[] tabPages;
  public UISpawner spawnerSkills;
  public Sprite[] spritesForSkillIcon;
  public GameObject originMonster;
  public GameObject spawnedMonster;

  public GameObject panelDescription;
  public GameObject panelStats;

  public Text textDescription;

  public GameObject baloonTutorialSkills;
  public Text baloonTutorialSkillsText;

  /// <summary>
  /// Set by init and read by every tab rebuild and by the effect checks, so init must run before
  /// any tab change.
  /// </summary>
  protected BattleSlotBase selectedUnit;



  public Sprite getMonsterBackgroundThumbnail()
  {
    return null;
  }

  /// <summary>
  /// Returns 0..3 in the order STR, INT, DEX, VIT; strict comparison keeps the first of equal
  /// maxima, e.g. 5, 7, 7, 3 gives 1, and if every stat is -100 or lower the result stays 0.
  /// </summary>
  public int getMaxStatIndex(BattleSlotBase unit) {

    float[] stats = {unit.Entity.Strength, unit.Entity.Intelligence, unit.Entity.Dexterity, unit.Entity.Vitality};

    float maxValue = -100f;
    int maxIndex = 0;
    for (int i = 0; i < stats.Length; i++) {
      if (stats[i] > maxValue) {
        maxValue = stats[i];
        maxIndex = i;
          
      }
    }

    return maxIndex;
  }

  /// <summary>
  /// Backed by a static on BattlePanelUnitInfo, so the value survives this panel being closed and
  /// is shared with anything else reading that static.
  /// </summary>
  public int lastTabIndex
  {
    get
    {
      return BattlePanelUnitInfo.LastTabIndex;
    }
    set
    {
      BattlePanelUnitInfo.LastTabIndex = value;
    }
  }

  /// <summary>
  /// Shows the unit description.
  /// </summary>
  public void showUnitDescription()
  {

    SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "tap_tab");

    panelDescription.SetActive(true);
    panelStats.SetActive(false);
  }

  /// <summary>
  /// Shows the unit stats.
  /// </summary>
  public void showUnitStats()
  {
    SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "tap_slide");

    panelDescription.SetActive(false);
    panelStats.SetActive(true);
  }

  /// <summary>
  /// Toggles unit stats or unit description.
  /// </summary>
  public void toggleUnitStatsOrDescription()
  {

    // Flips between the two panels based on which one is active now, playing the sound of
    // whichever show method runs.
    if (panelStats.activeSelf) showUnitDescription();
    else showUnitStats();
  }

  /// <summary>
  /// Floats the health to int.
  /// </summary>
  /// <returns>The health to int.</returns>
  /// <param name="value">Value.</param>
  public static int floatHealthToInt(float value)
  {

    // Any positive health rounds to at least 1, so 0.3 shows as 1 rather than looking dead; 3.6
    // gives 4, and zero or negative gives 0.
    if (value > 0f) {
    
      int result = Mathf.RoundToInt(value);

      if (result == 0) {
        return 1;
      } else {
        return result;
      }

    } else {
      return 0;
    }

  } 


  public virtual void init(BattleSlotBase unit)
  {
    this.selectedUnit = unit;
    textUnitTitle.text = LocalLang.findTextWithStringId(unit.Entity.Name);
    textUnitLevel.text = unit.Entity.Level.ToString();

    textHP.text = floatHealthToInt(unit.statsActual.HP).ToString();

    textHPTotal.text = "/" + floatHealthToInt(unit.statsBase.HP).ToString();

    // The bar fills by the fraction lost: 30 of 120 HP gives a ratio of 0.25 and a fill of 0.75;
    // the clamp keeps overhealed or negative ratios within 0..1.
    imageUnitHp.fillAmount = 1.0f - Mathf.Clamp01(unit.statsActual.HP/unit.statsBase.HP);

    textRace.text = unit.Entity.Race.ToString();
    textClass.text = unit.Entity.Class.ToString();

    textDescription.text = LocalLang.findTextWithStringId(unit.Entity.Description);

    setColoredTextNumber(textSTR, unit.statsActual.ActualSTR, unit.statsBase.ActualSTR);
    setColoredTextNumber(textDEX, unit.statsActual.ActualDEX, unit.statsBase.ActualDEX);
    setColoredTextNumber(textVIT, unit.statsActual.ActualVIT, unit.statsBase.ActualVIT);
    setColoredTextNumber(textINT, unit.statsActual.ActualINT, unit.statsBase.ActualINT);

    int maxStatIndex = getMaxStatIndex(unit);

    // statsLabels must be ordered STR, INT, DEX, VIT to match getMaxStatIndex; the highest stat
    // gets the stronger gold and the rest the pale one.
    for (int i = 0; i < 4; i++) {

      if (i != maxStatIndex) statsLabels[i].color = new Color(251f/ 255f, 214f/255f, 151f/255f);
      else statsLabels[i].color = new Color(1.0f, 190.0f/255.0f, 17.0f/255.0f);
    }





	

    // Tabs 0, 1 and 2 are skills, perks and effects; a tab with nothing to list is made
    // non-interactable and its label greyed.
    tabPages[0].interactable = selectedUnit.Skills.Count > 0;
    tabPages[0].GetComponentInChildren<Text>().color = tabPages[0].interactable ? Color.white : Color.gray;

    tabPages[1].interactable = selectedUnit.Entity.Perks.Count > 0;
    tabPages[1].GetComponentInChildren<Text>().color = tabPages[1].interactable ? Color.white : Color.gray;

    tabPages[2].interactable = hasEffects();
    tabPages[2].GetComponentInChildren<Text>().color = tabPages[2].interactable ? Color.white : Color.gray;


    Sprite tierBg = null;
    Sprite tierMask = null;
    string[] iconForTier = {"tier_0", "tier_1", "tier_2", "tier_3", "tier_4", "tier_5", "tier_6", "tier_7", "tier_8"};


      // The Tier enum value indexes the nine names directly, so it must lie in 0..8.
      SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName(iconForTier[(int)unit.Entity.Tier], out tierBg, out tierMask);
      spriteWithMaskTier.setSprites(tierBg, tierMask);




    // Player units use the characters atlas; other units use monster thumbnails, falling back to
    // the "unknown" sprite when the skin has none.
    if (unit.Fraction == Saga.Common.Fractions.Player) {
      imageUnitThumbnail.gameObject.SetActive(true);
      imageUnitThumbnail.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(unit.Entity.Skin);

    } else {
      imageUnitThumbnail.gameObject.SetActive(true);
      imageUnitThumbnail.sprite = SpriteManager.findManagerByNameOrAdd("monsters-thumbnails").findSpriteByName(unit.Entity.Skin);

      if (imageUnitThumbnail.sprite == null) {
        imageUnitThumbnail.sprite = SpriteManager.findManagerByNameOrAdd("monsters-thumbnails").findSpriteByName("unknown");
      }
    }

    // Every init resets to the skills tab, which rebuilds the list and switches to the stats
    // panel.
    SelectSkillsTab();



  }

  /// <summary>
  /// Sets the toggle and rebuilds directly, without the tap sound that OnToggleChanged plays.
  /// </summary>
  void SelectCurrentTab() {
    tabPages[lastTabIndex].isOn = true;
    OnTabChanged(lastTabIndex);
  }

  void SelectSkillsTab() {
    lastTabIndex = 0;
    SelectCurrentTab();
  }

  /// <summary>
  /// Uses a fresh empty list, so the duplicate check in willShowEffect never matches; it returns
  /// true at the first effect that would be shown.
  /// </summary>
  private bool hasEffects()
  {
    List<string> addedActionProperties = new List<string>();
    for (int i = 0; i < selectedUnit.effects.Count; i++  ) {

      if (willShowEffect(selectedUnit, selectedUnit.effects[i], ref addedActionProperties))
      {
        return true;
      }
    }

    return false;
  }

  private void setColoredTextNumber(Text text, float value, float comparedValue, bool round = true)
  {
    Color[] colors = { Color.white, Color.green, Color.red };

    // Adding 0.5 before rounding pushes fractions up: 10.2 becomes round(10.7) = 11.
    if (round) {
      value = Mathf.Round(value + 0.5f);
      comparedValue = Mathf.Round(comparedValue + 0.5f);
    }

    // The base value is shown first, then any difference from the actual value in colour.
    text.text = comparedValue.ToString("0");
    


    // Actual 14.2 and base 11.6 round to 15 and 12, giving "12 (+3)" in lime; equal values get no
    // suffix.
    if (value > comparedValue)  {

      text.text += "<color=lime> (+" + (value - comparedValue).ToString("0") + ")</color>";

    } else if (value < comparedValue) {

      text.text += "<color=red> (" + (value - comparedValue).ToString("0") + ")</color>";

    }
    
  }

  public void OnToggleChanged(int tabIndex)
  {
    
    SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "tap_tab");

    OnTabChanged(tabIndex);
  }



  /// <summary>
  /// Hides the skills tutorial balloon if shown, clears all rows, stores the index, spawns rows for
  /// the chosen tab and finally shows the stats panel.
  /// </summary>
  public virtual void OnTabChanged(int tabIndex)
  {

    if (baloonTutorialSkills && baloonTutorialSkills.activeSelf) {

      baloonTutorialSkills.gameObject.SetActive(false);
    }

    spawnerSkills.clear();

    lastTabIndex = tabIndex;

    if (tabIndex == 0) {
      bool player = (selectedUnit.Fraction == Saga.Common.Fractions.Player);

      for (int i = 0; i < selectedUnit.Skills.Count; i++) {

        // The default icon is picked by position, so spritesForSkillIcon needs at least as many
        // entries as the unit has skills; player units swap in the named icon when one is found.
        Sprite icon = spritesForSkillIcon[i];

        if (player) {

          Sprite playerIcon =  SpriteManager.findManagerByNameOrAdd("skills").findSpriteByName(selectedUnit.Skills[i].Icon);

          if (playerIcon) {
            icon = playerIcon;
          }
        }

        
        UISkillInfo skillInfo = spawnerSkills.spawn<UISkillInfo>(true);
        // The last argument is the UISkillInfo mod: for players, index 0 gives 1, index 2 gives 4
        // and others 3; for other units, index 2 gives 4 and the rest 0. Mod 4 selects the super
        // title bar.
        skillInfo.init(LocalLang.findTextWithStringId(selectedUnit.Skills[i].Name), LocalLang.findTextWithStringId(selectedUnit.Skills[i].Description), icon, player ? (i == 2 ? 4 : (i == 0) ? 1 : (3)) : (i == 2 ? 4 : 0) );
      }
    } else if (tabIndex == 1) {

      for (int i = 0; i < selectedUnit.Entity.Perks.Count; i++) {
        UISkillInfo skillInfo = spawnerSkills.spawn<UISkillInfo>(true);
        skillInfo.init(LocalLang.findTextWithStringId(selectedUnit.Entity.Perks[i].Name), LocalLang.findTextWithStringId(selectedUnit.Entity.Perks[i].Description), SpriteManager.findManagerByNameOrAdd("skills").findSpriteByName(selectedUnit.Entity.Perks[i].Icon), 0);
      }


    } else if (tabIndex == 2) {
      

      // Collects title-id plus description-id keys of shown rows so willShowEffect skips later
      // effects with the same key.
      List<string> addedSkillNames = new List<string>();
      

      for (int i = 0; i < selectedUnit.effects.Count; i++) {


        if (willShowEffect(selectedUnit, selectedUnit.effects[i], ref addedSkillNames))
        {
          UISkillInfo skillInfo = spawnerSkills.spawn<UISkillInfo>(true);

          Debug.LogErrorFormat("Effect type: {0} name: {1}\n{2}", selectedUnit.effects[i].effectType, LocalLang.findTextWithStringId(selectedUnit.effects[i].action.getTitleId()), selectedUnit.effects[i].action.ToString());


          // Timed actions get a big icon from skills, then consumables, plus a live countdown
          // through setPersistent; other effects use the small icon from the effects atlas.
          PersistentAction persistentAction = selectedUnit.effects[i].action.AsPersistentAction;
          if (persistentAction != null)
          {
            Sprite icon = null;
            Sprite mask = null;
            SpriteManager.findManagerByNameOrAdd("skills").findSpriteAndMaskByName(persistentAction.getBigIcon(), out icon, out mask);
            if (icon == null)
            {
              SpriteManager.findManagerByNameOrAdd("consumables").findSpriteAndMaskByName(persistentAction.getBigIcon(), out icon, out mask);
            }


            skillInfo.init(LocalLang.findTextWithStringId(persistentAction.getTitleId()), LocalLang.GetActionFormatedDescription(persistentAction, persistentAction.getDescriptionId()), icon, mask, 0);
            skillInfo.setPersistent(selectedUnit.effects[i]);

            addedSkillNames.Add(selectedUnit.effects[i].action.getTitleId() + selectedUnit.effects[i].action.getDescriptionId());




          }
          else
          {

            Sprite icon = null;
            Sprite mask = null;

            SpriteManager.findManagerByNameOrAdd("effects").findSpriteAndMaskByName(selectedUnit.effects[i].action.getSmallIcon(), out icon, out mask);

            skillInfo.init(LocalLang.findTextWithStringId(selectedUnit.effects[i].action.getTitleId()), LocalLang.findTextWithStringId(selectedUnit.effects[i].action.getDescriptionId()), icon, mask, 0);
            addedSkillNames.Add(selectedUnit.effects[i].action.getTitleId() +selectedUnit.effects[i].action.getDescriptionId()); 
          }
        }
        else
        {
          Debug.LogErrorFormat("SKIPPING Effect type: {0} name: {1}\n{2}", selectedUnit.effects[i].effectType, LocalLang.findTextWithStringId(selectedUnit.effects[i].action.getTitleId()), selectedUnit.effects[i].action.ToString());
        }
        
      }


    }

    showUnitStats();
  }

  /// <summary>
  /// Order of rules: a key already in ids hides the effect; consumable, buff/debuff and damage
  /// actions show only while unfinished at server time; anything else shows if AlwaysShow, or if
  /// Perk and cast by another unit, because &amp;&amp; binds tighter than ||.
  /// </summary>
  private bool willShowEffect(BattleSlotBase unit, Effect effect, ref List<string> ids)
  { 
    string aId = effect.action.getTitleId()+ effect.action.getDescriptionId();
    if (!string.IsNullOrEmpty(aId) && ids.Contains(aId))
    {
      return false;
    }

    if (effect.action.Type == Saga.Common.SkillTypes.Consumable ||
        effect.action.Type == Saga.Common.SkillTypes.BuffDebuff ||
        effect.action.Type == Saga.Common.SkillTypes.Damage)
    {
      if (!effect.action.AsPersistentAction.isFinished(PlayerInfo.GetServerTime()))
      {
        return true;
      }
      return false;
    }

    return (effect.effectType == Saga.Common.ActionType.AlwaysShow || effect.effectType == Saga.Common.ActionType.Perk &&  effect.caster != unit);
  }

  public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
  {

    hideDialog();
  }




  /// <summary>
  /// With no last selected unit there is nothing to show, so the dialog closes itself.
  /// </summary>
  public override void OnOpenned()
  {

    base.OnOpenned();

    if (BattlePanelUnitInfo.LastSelectedUnit) {
      init(BattlePanelUnitInfo.LastSelectedUnit);
    } else {
      hideDialog();
    }
  }
}
