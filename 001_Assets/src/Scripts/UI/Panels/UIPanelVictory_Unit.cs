/*
 * Animates one unit row of the victory panel. init derives the start and end fill ratios and the
 * number of levels gained from a UnitLevelingInfo. Update then sweeps the experience bar and level
 * label over unscaled time and plays OnLevelUp at each level crossed. With no level gained, the
 * bar moves once from the start ratio to the end ratio over timeToLevelUpTotal; otherwise the
 * sweep is split into one segment per level value from the start level to the end level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelVictoryUnit : MonoBehaviour
{
	public Text textTitle;

	public Image imageThumbnail;

	public Animator levelUpAnimator;

	public Text textLevelValue;

	public Text textExpToNextLvLValue;

	public Image imageExperienceSlider;

	UnitLevelingInfo levelingInfo;

	public float timeToLevelUpTotal = 1;

	bool isLevelingUp;

	int lvl;

	float timeToLevelUpActual;

	float experienceToNextLevel;

	float totalExpForLevel;

	float actualExpForLevel;

	float totalExpForLevel0;

	float actualExpForLevel0;

	int totalLevels;

	int actualLevel;

	int startLevel;

	float timeForOneLevel;

	float timeForOneLevelElapsed;

	public void init(Sprite thumbnail, string title, UnitLevelingInfo info)
	{
		levelingInfo = info;

		imageThumbnail.sprite = thumbnail;
		textTitle.text = title;
		textLevelValue.text = levelingInfo.LeveStart.ToString();
		// Experience left in the end level, rounded for display.
		experienceToNextLevel = info.MaxExperienceAtCurrentLevel - info.Experience;
		textExpToNextLvLValue.text = Mathf.RoundToInt(experienceToNextLevel).ToString();

		// The fields ending in 0 hold the start level's range and progress, and the others hold
		// the end level's. Their ratios are the bar's start and end fill.
		totalExpForLevel = info.MaxExperienceAtCurrentLevel - info.MinExperienceAtCurrentLevel;
		actualExpForLevel = info.Experience - info.MinExperienceAtCurrentLevel;
		totalExpForLevel0 = info.MaxExperienceAtLevelStart - info.MinExperienceAtLevelStart;
		actualExpForLevel0 = info.ExperienceStart - info.MinExperienceAtLevelStart;
		// Levels gained; for example, level 5 to 7 gives 2.
		totalLevels = info.Level - info.LeveStart;
		actualLevel = 0;
		startLevel = info.LeveStart;

		imageExperienceSlider.fillAmount = Mathf.Clamp01(actualExpForLevel0 / totalExpForLevel0);
		imageExperienceSlider.fillAmount = 0f;

		isLevelingUp = true;
		timeToLevelUpActual = 0;
		// There are totalLevels + 1 segments, and each lasts timeToLevelUpTotal / totalLevels.
		// With 1 s and two levels gained there are three 0.5 s segments, so the whole sweep takes
		// 1.5 s.
		if (totalLevels > 0)
		{
			timeForOneLevel = timeToLevelUpTotal / totalLevels;
		}
		else
		{
			timeForOneLevel = timeToLevelUpTotal;
		}
		timeForOneLevelElapsed = 0;
	}

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Deactivating and reactivating the animator object replays the effect even while it is still
	/// showing. The analytics event reports the end level, not the level just reached.
	/// </summary>
	void OnLevelUp()
	{
		SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "level_up");
		levelUpAnimator.gameObject.SetActive(false);
		levelUpAnimator.gameObject.SetActive(true);
		GoogleAnaliticsComponent.Instance.LogEvent("levelup", "unit_" + levelingInfo.UnitId, levelingInfo.Level.ToString(), 0);
	}

	// Update is called once per frame
	void Update()
	{
		if (isLevelingUp)
		{
			// With no level gained there is a single lerp between the two ratios. The level text
			// stays put because both ends of its lerp are equal.
			if (totalLevels == 0)
			{
				timeToLevelUpActual += Time.unscaledDeltaTime;
				float t = Mathf.Clamp01(timeToLevelUpActual / timeToLevelUpTotal);
				imageExperienceSlider.fillAmount = Mathf.Lerp(Mathf.Clamp01(actualExpForLevel0 / totalExpForLevel0), Mathf.Clamp01(actualExpForLevel / totalExpForLevel), t);
				textLevelValue.text = Mathf.RoundToInt(Mathf.Lerp(levelingInfo.LeveStart, levelingInfo.Level, t)).ToString();
				if (t == 1)
				{
					isLevelingUp = false;
				}
			}
			else
			{
				bool isFirstLevel = actualLevel == 0;
				bool isLastLevel = actualLevel == totalLevels;
				timeForOneLevelElapsed += Time.unscaledDeltaTime;
				float t = Mathf.Clamp01(timeForOneLevelElapsed / timeForOneLevel);
				// Segment 0 fills from the start ratio to full, the last segment fills from empty
				// to the end ratio, and any segment between them fills from empty to full.
				if (isFirstLevel)
				{
					imageExperienceSlider.fillAmount = Mathf.Lerp(Mathf.Clamp01(actualExpForLevel0 / totalExpForLevel0), 1f, t);
				}
				else if (isLastLevel)
				{
					imageExperienceSlider.fillAmount = Mathf.Lerp(0f, Mathf.Clamp01(actualExpForLevel / totalExpForLevel), t);
				}
				else
				{
					imageExperienceSlider.fillAmount = t;
				}
				textLevelValue.text = (startLevel + actualLevel).ToString();
				// t is clamped, so it reaches exactly 1. Each finished segment advances the level
				// and plays OnLevelUp while segments remain, so OnLevelUp runs totalLevels times
				// before the sweep stops.
				if (t == 1)
				{
					actualLevel = actualLevel + 1;
					if (actualLevel > totalLevels)
					{
						isLevelingUp = false;
					}
					else
					{
						OnLevelUp();
						timeForOneLevelElapsed = 0;
					}
				}
			}
		}
	}
}
