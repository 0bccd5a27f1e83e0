/*
 * One row in a skill, perk or effect list: title, description, icon and a modifier badge. Both
 * init overloads reset it to a normal row before applying the mod. setPersistent turns it into a
 * countdown for a timed action. From then on Update refreshes the remaining time once per second.
 * When the action is finished the row removes itself through its parent UISpawner.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Saga.Common;

public class UISkillInfo : MonoBehaviour
{

  public Text textSkillTitle;
  public Text textSkillDescription;
  public Image imageSkillIcon;
  public Image imageSkillIcon2;
  public Image imageTitleBar;
  public Text textTime;
  public Image imageSuperSkillGear;

  public GameObject objectTime;
  public Sprite spriteSuperSkill;
  public Sprite[] spritesSkillMods;
  public Color colorSkillTitleBarNormal;
  public Color colorSkillTitleBarSuper;

  private float elapsedTime = 0;
  private bool isPersistent = false;
  private Effect persistentEffect;

  public void init(string title, string description, Sprite sprite, int mod)
  {
    this.textSkillTitle.text = title;
    this.textSkillDescription.text = description;
    this.imageSkillIcon.GetComponent<SpriteWithMask>().setSprites(sprite, null);
    this.imageSkillIcon2.GetComponent<SpriteWithMask>().setSprites(sprite, null);

    setNormal();

   

    this.setMod(mod);
  }



  public void init(string title, string description, Sprite sprite, Sprite mask, int mod)
  {
    this.textSkillTitle.text = title;
    this.textSkillDescription.text = description;
    this.imageSkillIcon.GetComponent<SpriteWithMask>().setSprites(sprite, mask);
    this.imageSkillIcon2.GetComponent<SpriteWithMask>().setSprites(sprite, mask);

    setNormal();
    this.setMod(mod);
  }

  /// <summary>
  /// Mod 0 hides the badge; 1 to 3 show spritesSkillMods 0 to 2 on the normal bar; 4 shows sprite 3
  /// on the super bar; other values leave the previous look.
  /// </summary>
  private void setMod(int mod) {

    if (mod == 0)
    {
      imageTitleBar.color = colorSkillTitleBarNormal;
      imageSuperSkillGear.gameObject.SetActive(false);
    }
    else if (mod == 1)
    {
      imageTitleBar.color = colorSkillTitleBarNormal;
      imageSuperSkillGear.sprite = spritesSkillMods[0];
      imageSuperSkillGear.gameObject.SetActive(true);
    }
    else if (mod == 2)
    {
      imageTitleBar.color = colorSkillTitleBarNormal;
      imageSuperSkillGear.sprite = spritesSkillMods[1];
      imageSuperSkillGear.gameObject.SetActive(true);
    }
    else if (mod == 3)
    {
      imageTitleBar.color = colorSkillTitleBarNormal;
      imageSuperSkillGear.sprite = spritesSkillMods[2];
      imageSuperSkillGear.gameObject.SetActive(true);
    }
    else if (mod == 4)
    {
      imageTitleBar.color = colorSkillTitleBarSuper;
      imageSuperSkillGear.sprite = spritesSkillMods[3];
      imageSuperSkillGear.gameObject.SetActive(true);
    }
    
  }

  /// <summary>
  /// Clears any countdown, so a row starts static until setPersistent is called.
  /// </summary>
  public void setNormal()
  {

    this.isPersistent = false;
    this.persistentEffect = null;
    this.objectTime.gameObject.SetActive(false);
    this.imageSkillIcon2.gameObject.SetActive(false);
  }

  /// <summary>
  /// Fill is the fraction elapsed: 15 of 60 minutes gives 0.25 and text 00:45:00. TimeSpan.Hours
  /// drops whole days, so 26 hours left shows 02.
  /// </summary>
  private void updateTime()
  {
    
    var action = (persistentEffect.action as Saga.Database.Entities.PersistentAction);


    if (action.isFinished(PlayerInfo.GetServerTime()))
    {
      var spawner = GetComponentInParent<UISpawner>();

      if (spawner) {
        spawner.remove(gameObject);
      }

      return;
    }

    TimeSpan passedTime = action.getTimePassed(PlayerInfo.GetServerTime());
    TimeSpan duration = action.RealDuration;
    TimeSpan left = duration - passedTime;



    imageSkillIcon2.fillAmount = (float)(passedTime.TotalMilliseconds / duration.TotalMilliseconds);
    this.textTime.text = string.Format("{0}:{1}:{2}", left.Hours.ToString("D2"), left.Minutes.ToString("D2"), left.Seconds.ToString("D2"));
  }

  /// <summary>
  /// Only persistent actions start a countdown; the first refresh runs at once and the one-second
  /// timer restarts.
  /// </summary>
  public void setPersistent(Effect theEffect)
  {
    if (theEffect.action as Saga.Database.Entities.PersistentAction != null)
    {

      this.isPersistent = true;
      this.persistentEffect = theEffect;
      this.imageSkillIcon2.gameObject.SetActive(true);
      this.objectTime.gameObject.SetActive(true);


      this.updateTime();
      elapsedTime = 0;
    }
  }

  /// <summary>
  /// Unscaled time keeps the countdown ticking when the game's time scale is changed or zero.
  /// </summary>
  void Update() {
    if (isPersistent) {
      elapsedTime += Time.unscaledDeltaTime;

      if (elapsedTime >= 1.0f) {
        updateTime();
        elapsedTime = 0;
      }
    }
  }
  
}
