/*
 * Runs the victory popup for a won battle as two tabs: an experience tab with one animated row per
 * player unit, and a rewards tab that reveals reward rows one by one. OnOpenned calls init with
 * the current battle, which fills both spawners and sets hasRewards, then opens tab 0. The Next
 * and Back buttons move between tabs through OnTabPositionChanged, which records lastTabIndex.
 * Next on the rewards tab, or on the only tab when there are no rewards, hides the popup and loads
 * the next scene. Update drives the timed reveal that OnTabCoinsShown starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Saga.Common;

public class UIPanelVictory : PanelDialog
{
	/// <summary>
	/// Gets one UIPanelVictoryUnit row for each player unit in init.
	/// </summary>
	public UISpawner spawnerUnits;

	//Rewards
	public UISpawner spawnerRewards;

	/// <summary>
	/// Shown only when the battle gained no items.
	/// </summary>
	public GameObject objectNoLoot;

	public GameObject panelUnits;

	public GameObject panelRewards;

	/// <summary>
	/// Set by init when the battle gained any items. It decides whether Next opens the rewards tab
	/// or ends the popup.
	/// </summary>
	[HideInInspector]
	public bool hasRewards;

	//Buttons
	public Button buttonNext;

	public Button buttonBack;

	//Change Tabs
	float timeToAutoChangeTab = 3;

	float timeToAutoChangeTabElapsed;

	bool isWaitingToAutoChangeTab;

	//Unit
	public Image imageThumbnail;

	public Text textExpValue;

	//Items
	public Text textCoinsValue;

	bool isWaitingToAutoScrollTab;

	float timeToAutoScrollTab = 0.5f;

	float timeToAutoScrollTabElapsed;

	float oldHorizontalNormalizedPosition = -1;

	Vector2 oldAnchoredPosition;

	/// <summary>
	/// It is -1 before the first tab opens. 0 is the experience tab and 1 the rewards tab, and
	/// these are the only values the button handlers act on.
	/// </summary>
	int lastTabIndex = -1;

	/// <summary>
	/// Activated once, the first time the rewards tab opens.
	/// </summary>
	public Animator animationOnNext;

	/// <summary>
	/// Static, so it keeps its value across panel instances and scenes. When it is empty, the won
	/// battle returns to the Map scene.
	/// </summary>
	public static string overrideNextSceneId = string.Empty;

	// Use this for initialization
	void Start()
	{
		oldAnchoredPosition = imageThumbnail.rectTransform.localScale;
	}

	bool isShowingItems = false;

	/// <summary>
	/// Seconds between two reward reveals.
	/// </summary>
	public float timeWaitToShowItemTotal = 0.5f;

	float timeWaitToShowItemElapsed;

	/// <summary>
	/// Index of the last revealed reward; -1 means none yet.
	/// </summary>
	int currentIndex = -1;

	public Sprite coinsIcon;

	public Sprite gemsIcon;

	public string coinsDesc = string.Empty;

	public string gemsDesc = string.Empty;

	// Update is called once per frame
	public override void Update()
	{
		base.Update();

		if (this.hasRewards)
		{
			if (isShowingItems)
			{
				// Unscaled time keeps the reveal running while PanelManager has changed
				// Time.timeScale for the open popup.
				timeWaitToShowItemElapsed += Time.unscaledDeltaTime;
				if (timeWaitToShowItemElapsed >= timeWaitToShowItemTotal)
				{
					// Because currentIndex starts at -1, the first reward appears one full
					// interval after the tab opens. With 0.5 s and three rewards they appear at
					// 0.5, 1.0 and 1.5 s, and the tick at 2.0 s ends the reveal.
					currentIndex = currentIndex + 1;
					timeWaitToShowItemElapsed = 0;
					if (currentIndex < spawnerRewards.ToList.Count)
					{
						GameObject item = spawnerRewards.ToList[currentIndex];
						item.SetActive(true);
					}
					else
					{
						isShowingItems = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Restarts the reveal from the first reward each time the rewards tab opens. Rows already
	/// activated stay active.
	/// </summary>
	void startShowingItems()
	{
		isShowingItems = true;
		currentIndex = -1;
		timeToAutoChangeTabElapsed = 0;
	}

	public void init(BattleInfo battle)
	{
		// Drops a makeButtonClosePopUp still pending from an earlier opening, so the Next button
		// does not switch to closing before the rewards tab is shown again.
		CancelInvoke("makeButtonClosePopUp");
		int totalExp = 0;
		hasRewards = false;
		foreach (UnitInfo u in battle.PlayerUnits)
		{
			UIPanelVictoryUnit unit = spawnerUnits.spawn<UIPanelVictoryUnit>(true);
			if (unit)
			{
				string title = LocalLang.findTextWithStringId(u.Name, "Unit");
				UnitLevelingInfo info = null;

				// Leveling info comes from the last battle result notification, and either level
				// of that lookup may be null.
				if (battle.LastNotifyBattleResult != null && battle.LastNotifyBattleResult.UnitsLevelingInfo != null)
				{
					info = battle.LastNotifyBattleResult.UnitsLevelingInfo.findInfoByUnitId(u.UnitID);
				}

				bool isInfoMissing = info == null;
				// Without leveling info a blank one is created, so the row can still be shown.
				if (isInfoMissing)
				{
					info = new UnitLevelingInfo();
					GameConsole.LogErrorFormat("Unit Leveling info for {0} was null!", u.Skin);
				}
				// The start values always come from the unit itself and overwrite whatever the
				// notification held.
				info.LeveStart = u.Level;
				info.ExperienceStart = u.Experience0;
				info.MinExperienceAtLevelStart = u.ExperienceStart;
				info.MaxExperienceAtLevelStart = u.ExperienceEnd;
				GameConsole.LogFormat("UNIT:{0} LEVEL:{1}->{2} EXPERIENCE:{3}->{4} [{5}..{6}]", u.Skin, info.LeveStart, info.Level, info.ExperienceStart, info.Experience, info.MinExperienceAtCurrentLevel, info.MaxExperienceAtCurrentLevel);
				// An empty experience range at the start level is logged, because
				// UIPanelVictoryUnit divides by this range's width.
				if (u.ExperienceStart == u.ExperienceEnd)
				{
					GameConsole.LogErrorFormat("Error unit experience LEVEL: {0} MINEXP: {1} MAXEXP: {2} EXP: {3}", u.Level, u.ExperienceStart, u.ExperienceEnd, u.Experience);
				}
				if (isInfoMissing)
				{
					GameConsole.LogError("Error unit leveling info was null");
					info.UnitId = u.UnitID;
					// Fills the end state with random values. Integer Random.Range excludes its
					// max, so Level gains 1 or 2, each range step is 100 to 9999, and Experience
					// lands inside the new range.
					info.Level = info.LeveStart + UnityEngine.Random.Range(1, 3);
					info.MinExperienceAtCurrentLevel = info.MaxExperienceAtLevelStart + UnityEngine.Random.Range(100, 10000);
					info.MaxExperienceAtCurrentLevel = info.MinExperienceAtCurrentLevel + UnityEngine.Random.Range(100, 10000);
					info.Experience = Mathf.Lerp(info.MinExperienceAtCurrentLevel, info.MaxExperienceAtCurrentLevel, UnityEngine.Random.value);
				}
				// Each unit's end experience is truncated to int and added to the total label.
				totalExp += (int)info.Experience;
				Sprite skin = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(u.Skin);
				unit.init(skin, title, info);
			}
		}
		textExpValue.text = totalExp.ToString();
		// Reset so a battle without items shows 0 rather than an earlier value.
		textCoinsValue.text = "0";
		if (battle.ItemsGained.Count > 0)
		{
			hasRewards = true;
			// Restacked before enumeration, so the rows follow the restacked list.
			battle.ItemsGained.ReStack();
			int rewardCount = 0;
			// The gem total is what this panel calls coins. It gets its own row and also fills the
			// coins label.
			int coins = battle.GemsGained;

			if (coins > 0)
			{
				UIPanelVictoryReward reward = spawnerRewards.spawn<UIPanelVictoryReward>(true);
				if (reward)
				{
					string title = LocalLang.findTextWithStringId(this.gemsDesc);

					Sprite icon = null;
					Sprite alpha = null;

					SpriteManager.findManagerByNameOrAdd("inventory").findSpriteAndMaskByName("itm_icon_curr_gem", out icon, out alpha);
					reward.init(icon, alpha, default(Rarity), title, string.Empty, coins);
					// Rows start inactive, and Update activates them one at a time.
					reward.gameObject.SetActive(false);
				}
			}
			textCoinsValue.text = coins.ToString();

			foreach (InventoryItemInfo item in battle.ItemsGained)
			{
				// Resource items get no row.
				if (item.itemType == RewardItemType.Resource) continue;
				UIPanelVictoryReward reward = spawnerRewards.spawn<UIPanelVictoryReward>(true);
				if (reward)
				{
					string title;
					string description;
					Sprite icon = null;
					Sprite alpha = null;

					SpriteManager.findManagerByNameOrAdd("inventory").findSpriteAndMaskByName(item.icon, out icon, out alpha);
					title = LocalLang.findTextWithStringId(item.name);

					description = string.Empty;
					if (item.itemType == RewardItemType.Equipment)
					{
						// Equipment uses the Ex lookup and builds its description from the
						// equipment's detail lines, one per line, with the trailing newline
						// removed. For example, lines A and B give A, a newline, then B.
						title = LocalLang.findTextWithStringIdEx(item.name, " ");
						foreach (string i in ALTEVEL.Utils.GetEquipmentDesc(item))
						{
							description = description + i + "\n";
						}
						description = description.TrimEnd('\n');
					}
					else
					{
						description = LocalLang.findTextWithStringId(item.description);
					}
					reward.init(icon, alpha, item.rarity, title, description, item.itemCount);
					reward.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			objectNoLoot.gameObject.SetActive(true);
			hasRewards = false;
		}
	}

	public override void OnOpenned()
	{
		// base.OnOpenned runs first, so PanelDialog's analytics and the shown event fire before
		// the battle data is loaded. The panel then always opens on the experience tab.
		base.OnOpenned();
		this.init(BattleController.Instance.battle);
		OnTabPositionChanged(0);
	}

	/// <summary>
	/// Re-enables both buttons. On the experience tab Next opens the rewards tab; on the rewards
	/// tab, or when there are no rewards, it hides the popup and leaves the battle.
	/// </summary>
	public void OnButtonNextPressed()
	{
		isWaitingToAutoChangeTab = false;
		if (this.hasRewards)
		{
			if (buttonBack)
			{
				buttonBack.interactable = true;
			}
			if (buttonNext)
			{
				buttonNext.interactable = true;
			}
			
			if (lastTabIndex == 1)
			{
				this.hideDialog();
				OnBattleWon();
			}
			else
			if (lastTabIndex == 0)
			{
				OnTabPositionChanged(1);
			}
		}
		else
		{
			this.hideDialog();
			OnBattleWon();
		}
	}

	/// <summary>
	/// Back acts only on the rewards tab: it returns to the experience tab and disables itself
	/// there.
	/// </summary>
	public void OnButtonBackPressed()
	{
		isWaitingToAutoChangeTab = false;
		if (lastTabIndex == 1)
		{
			if (buttonBack)
			{
				buttonBack.interactable = false;
			}
			if (buttonNext)
			{
				buttonNext.interactable = true;
			}
			OnTabPositionChanged(0);
		}
	}

	/// <summary>
	/// Passes the current battle, marked Won, to the scene change.
	/// </summary>
	void OnBattleWon()
	{
		BattleResult res = new BattleResult();
		res.battleInfo = BattleController.Instance.battle;
		res.battleCompletionState = BattleCompletionState.Won;
		if (string.IsNullOrEmpty(overrideNextSceneId))
		{
			SceneManager.sharedManager.changeSceneAsync("Map", res);
		}
		else
		{
			SceneManager.sharedManager.changeSceneAsync(overrideNextSceneId, res);
		}
	}

	/// <summary>
	/// Indexes other than 0 and 1 are stored but change nothing on screen.
	/// </summary>
	public void OnTabPositionChanged(int newTabIndex)
	{
		this.lastTabIndex = newTabIndex;
		if (newTabIndex == 0)
		{
			OnTabExperienceShown();
		}
		else
		if (newTabIndex == 1)
		{
			OnTabCoinsShown();
		}
	}

	public void OnTabExperienceShown()
	{
		panelUnits.SetActive(true);
		panelRewards.SetActive(false);
		// Makes the Next button's PanelButton neither close the popup nor report a result, so Next
		// on this tab only switches tabs.
		buttonNext.GetComponent<PanelButton>().close = false;
		buttonNext.GetComponent<PanelButton>().result = DialogResult.None;
	}

	public void OnTabCoinsShown()
	{
		panelUnits.SetActive(false);
		panelRewards.SetActive(true);
		this.startShowingItems();
		// Plays the spine intro once and then loops the second animation on the same track, only
		// on the first opening of this tab.
		if (!animationOnNext.gameObject.activeSelf)
		{
			animationOnNext.gameObject.SetActive(true);
			var skeletonGraphic = animationOnNext.gameObject.GetComponent<SkeletonAnimation>();
			if (skeletonGraphic)
			{
				skeletonGraphic.state.SetAnimation(0, "animation 1", false);
				skeletonGraphic.state.AddAnimation(0, "animation 2", true, 0);
			}
		}
		// Deferred rather than set here, so a PanelButton handler running on the same click that
		// opened this tab still sees close as false and does not hide the popup.
		Invoke("makeButtonClosePopUp", 0.1f);
	}

	/// <summary>
	/// Makes the Next button's PanelButton close the popup and report Ok.
	/// </summary>
	void makeButtonClosePopUp()
	{
		buttonNext.GetComponent<PanelButton>().close = true;
		buttonNext.GetComponent<PanelButton>().result = DialogResult.Ok;
	}
}
