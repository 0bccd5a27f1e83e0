/*
 * One row of the training list. SetUnit fills the labels, sprites and experience bar and keeps the
 * price, shortfall and full experience from SceneTraining.GetUnitState. The upgrade button checks
 * the price, hooks the bar's animation delegates and opens the "level_up" popup. When
 * SceneTraining calls AnimateProgress, the bar fills to 1 and on_progress_end hands off to
 * UpgradeSelectedUnit, which then calls Refresh to redraw the row from the changed unit.
 */
using ALTEVEL;
using System;

using UnityEngine;
using Saga.Common;
using TMPro;

using Random = UnityEngine.Random;

public class TrainingItemUI : MonoBehaviour
{
	public SpriteRenderer icon;
	public SpriteRenderer tier;
	public TextMeshPro unitName;
	public TextMeshPro unitRace;
	public TextMeshPro unitClass;
	public TextMeshPro unitLevel;
	public TextMeshPro unitXPCur;
	public TextMeshPro unitXPMax;
	public TextMeshPro lb_info_upgrade;
	public AEProgressBar xpBar;
	public Color c_race_class1;
	public Color c_race_class2;
	public Button bt_upgrade;
	public GameObject block_buy;
	public TextMeshPro lb_cost;
	public ParticleSystem ps_trail;

	int index;
	int missMoneyCount;
	int costGems;
	float expFull;
	/// <summary>
	/// Length in seconds of the bar and number animations; the level_up sound is delayed by the
	/// same time.
	/// </summary>
	readonly float animTime = 0.5f;

	public UnitInfo unit
	{
		get;
		private set;
	}

	void Awake()
	{
		// The row starts empty, with the trail stopped, until SetUnit and an upgrade fill it.
		icon.sprite = null;
		xpBar.Progress = 0;
		ps_trail.Stop();
	}

	void on_progress_end()
	{
		// Unsubscribing here limits each hook to a single upgrade, since OnButtonClick adds them
		// again on every press.
		xpBar.del_OnEndAnimProgress -= on_progress_end;
		xpBar.del_OnStartAnimProgress -= ps_trail.Play;
		xpBar.del_OnEndAnimProgress -= ps_trail.Stop;

		// Turns back on the input that AnimateProgress disabled.
		tk2dUIManager.Instance.InputEnabled = true;
		Tween.Create(unitLevel.transform, TweenParam.Scale, 0.2f).RangeEnd(Vector3.one * 1.5f).WrapMode(TweenWrapMode.PingPongOnce).Start();
		Tween.Create(unitLevel.transform, TweenParam.TextMeshProColor, 0.2f).RangeEnd(Mathg.ColorIntToFloat(45, 211, 255)).WrapMode(TweenWrapMode.PingPongOnce).Start();
		
		SceneTraining.self.UpgradeSelectedUnit();
	}

	public void Refresh()
	{
		SetUnit(unit, index);
	}

	public void SetUnit(UnitInfo unit, int index)
	{
		this.unit = unit;
		this.index = index;

		icon.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(unit.Skin);

		SpriteSplit spltier = new SpriteSplit();

		SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName("tier_" + (int)unit.Tier, out spltier.rgb, out spltier.a);

		Utils.SetSplitSprite(tier, spltier);

		unitName.text =	LocalLang.findTextWithStringId(unit.Name);
		// The label and the value are each wrapped in rich text color tags using the two
		// configured colors.
		unitRace.text = "<" + Utils.ColorToHex(c_race_class1) + ">" + LocalLang.findTextWithStringId("squad_race") + "</color>  <" + Utils.ColorToHex(c_race_class2) + ">" + unit.Race + "</color>";
		unitClass.text = "<" + Utils.ColorToHex(c_race_class1) + ">" + LocalLang.findTextWithStringId("squad_class") + "</color>  <" + Utils.ColorToHex(c_race_class2) + ">" + R.UnitClassLocString[unit.Class] + "</color>";
		unitLevel.text = unit.Level.ToString();

		float expToFullFraction;

		// Fills the missMoneyCount, costGems and expFull fields that OnButtonClick and
		// AnimateProgress use later.
		UnitLevelUpState state = SceneTraining.GetUnitState(unit, out missMoneyCount, out costGems, out expToFullFraction, out expFull);

		unitXPCur.text = unit.Experience.ToString();
		unitXPCur.ForceMeshUpdate();
		unitXPMax.text = "/" + ((int)expFull).ToString();
		unitXPMax.ForceMeshUpdate();

		// Выравнивание опыта юнита по центру
		Vector3 pos = unitXPCur.transform.position;
		// The current value moves left of the maximum label by that label's full width (twice its
		// extents), so the two labels read as one text.
		pos.x = unitXPMax.transform.position.x - Utils.GetGameObjectBounds(unitXPMax.transform).extents.x * 2f;
		unitXPCur.transform.position = pos;

		xpBar.Progress = expToFullFraction;

		// Upgradeable and NoMoney both show the price; the other two states show their state text
		// instead.
		if (state == UnitLevelUpState.Upgradeable || state == UnitLevelUpState.NoMoney)
		{
			lb_cost.text = costGems.ToString();

			block_buy.SetActive(true);
			lb_info_upgrade.gameObject.SetActive(false);
		}
		else if (state == UnitLevelUpState.UnitEqualPlayerLevel || state == UnitLevelUpState.LevelMaxed)
		{
			block_buy.SetActive(false);
			lb_info_upgrade.gameObject.SetActive(true);

			lb_info_upgrade.text = state == UnitLevelUpState.NoMoney ?
				Utils.ReplaceStrings(R.unitLevelUpStateString[state], missMoneyCount.ToString()) : R.unitLevelUpStateString[state];
		}
	}

	public void AnimateProgress()
	{
		AESoundManager.Instance.PlaySFX("exp_bar_fill");
		TweenEngine.Instance.InvokeDelayed(() =>
		{
			AESoundManager.Instance.PlaySFX("level_up");
			return false;
		}, animTime);

		tk2dUIManager.Instance.InputEnabled = false;

		xpBar.AnimateProgress(1.0f, animTime);
		// The counter counts from the current experience to expFull and runs 0.05 s shorter than
		// the bar.
		Utils.AnimateLabelNumberText(unitXPCur, unit.Experience, (int)expFull, animTime - 0.05f);
	}

	public void OnButtonClick(TrainingItemUIButton.Action action)
	{
		switch (action)
		{
			case TrainingItemUIButton.Action.UnitInfo:
			{
				SceneUnitInfo.unitSelected = unit;
				SceneTraining.self.ToogleUnitInfoVisible(true, index);
			}
			break;
			case TrainingItemUIButton.Action.UnitUpgrade:
			{
				// A price equal to the balance still allows the upgrade; otherwise the gem
				// no-funds dialog opens.
				if (costGems <= AETopMenuGems.self.Gems)
				{
					xpBar.del_OnEndAnimProgress += on_progress_end;
					xpBar.del_OnStartAnimProgress += ps_trail.Play;
					xpBar.del_OnEndAnimProgress += ps_trail.Stop;

					// These statics hand this row and its price to SceneTraining for the popup and
					// the later upgrade.
					SceneTraining.currentSelectedSlot = this;

					SceneTraining.costGems = costGems;
					SceneTraining.self.lb_lvlup_cost.text = costGems.ToString();

					AEPopup.GetPopUpByID("level_up").Show();
				}
				else
				{
					AENoFunds.self.Show(AENoFunds.Mode.Gems);
				}
			}
			break;
		}
	}
}
