/*
 * Drives the training screen, where units are levelled up for gems. Enter fetches training costs,
 * player units and inventory in one unified request, then fills the scroll view with
 * TrainingItemUI rows that price themselves through GetUnitState. An upgrade passes through the
 * row's button, the "level_up" popup, ButtonClick, train_on_hide, the row's bar animation and
 * UpgradeSelectedUnit, with the chosen row and price held in the statics currentSelectedSlot and
 * costGems. Upgrades change only local data; leaving the scene queues one save request with every
 * unit and the total gems spent.
 */
using ALTEVEL;
using UnityEngine;
using Saga.Common;
using System;
using Saga.Database;
using TMPro;

public class SceneTraining : Chamber
{
	public AEScrollViewHandler scrollView;
	public TextMeshPro lb_lvlup_cost;
	public BattleStatsCalculator bsCalc;

	public static SceneTraining self;
	public static TrainingItemUI currentSelectedSlot;
	public static int costGems;

	RequestPlayerUnits.PlayerUnitsResult playerUnits;
	bool didUpgrade;
	bool showingUnitInfo;
	bool doUpgrade;
	int unitIndex;
	int gemsSpent;
	/// <summary>
	/// Static so that the static GetUnitState can read it; it is set when Enter's reply arrives and
	/// cleared in OnDestroy.
	/// </summary>
	static RequestTrainingItems.Data data;

	public int MaxTrainLevel
	{
		get { return data.maxTrainLevel; }
	}

	#region INIT

	protected override void Awake()
	{
		base.Awake();

		self = this;

		// Both delegates read playerUnits, which is set only in Enter's reply, so the view must
		// not reload before then.
		scrollView.del_ItemsCount = () =>
		{
			return playerUnits.units.Count;
		};

		scrollView.del_SetItemAtRow = (obj, index) =>
		{
			obj.GetComponent<TrainingItemUI>().SetUnit(playerUnits.units[index], index);
		};
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{		
		base.OnDestroy();

		self = null;

		data = null;
	}

	protected override void Enter()
	{
		didUpgrade = false;
		showingUnitInfo = false;
		doUpgrade = false;
		unitIndex = 0;
		gemsSpent = 0;

		AETopMenu.OnLeaveSceneDelegated = () =>
		{
			if (showingUnitInfo)
			{
				ToogleUnitInfoVisible(false);
			}
			else
			{
				if (didUpgrade)
				{
					// Every unit is saved with its current level and experience, not only the
					// upgraded ones.
					var output = new TrainingOutDataList();
					foreach (var unit in playerUnits.units)
					{
						output.Add(new TrainingOutData(unit.UnitID, unit.Level, unit.Experience));

						GoogleAnaliticsComponent.Instance.LogEvent("training", unit.CharacterID, "level_" + unit.Level);
					}

					GA.FirstPurchaseForGemsAndAfterGemsPurchase("service_training", gemsSpent);
					GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "service_training", gemsSpent);

					UnifiedRequest.Instance.AppendRequest(RequestMode.TrainingSaveUnitsLevelUp);
					UnifiedRequest.Instance.AppendInputField(InputParam.TrainingData, output);
					UnifiedRequest.Instance.AppendInputField(InputParam.SpentGems, gemsSpent);

					Utils.LoadLastLevel();
				}
				else
				{
					Utils.LoadLastLevel();
				}
			}
		};

		// Exit removes these three handlers; keep both lists matching, or the handlers pile up on
		// re-entry.
		BuyPremiumPopUp.Instance.Popup.OnDidHide += scrollView.ReloadData;
		SplashOverlay.self.OnSplashFull += splash_screen_toogle;
		AEPopup.GetPopUpByID("level_up").OnDidHide += train_on_hide;

		AETopMenu.self.RequestData(finilize =>
		{
			UnifiedRequest.Instance.AppendRequest(RequestMode.TrainingItems, RequestMode.PlayerUnits, RequestMode.PlayerInventory);
			UnifiedRequest.Instance.Send(
				data =>
				{
					AEUnitInfo.self.SetEquipItems(UnifiedRequest.Data.Inventory.items);
					SceneTraining.data = UnifiedRequest.Data.TrainingItems;
					playerUnits = UnifiedRequest.Data.PlayerUnits;

					base.Enter();

					finilize();

					scrollView.ReloadData();
				});
		});
	}

	protected override void Exit()
	{
		BuyPremiumPopUp.Instance.Popup.OnDidHide -= scrollView.ReloadData;
		SplashOverlay.self.OnSplashFull -= splash_screen_toogle;
		AEPopup.GetPopUpByID("level_up").OnDidHide -= train_on_hide;

		base.Exit();
	}

	#endregion

	void splash_screen_toogle()
	{
		// Runs while the splash covers the screen, which hides the swap; unit info shows the stats
		// for playerUnits[unitIndex].
		scrollView.gameObject.SetActive(!showingUnitInfo);
		AEUnitInfo.self.gameObject.SetActive(showingUnitInfo);

		if (showingUnitInfo)
		{
			BattleSlots bslots = new BattleSlots();
			bslots.Add(bsCalc.calcStatsSingle(playerUnits.units[unitIndex]));
			AEUnitInfo.self.SetUnitsInfo(bslots);
		}
	}

	void train_on_hide()
	{
		// The popup hides on both Yes and No, but only Yes sets doUpgrade. Input stays off until
		// the delayed refresh in UpgradeSelectedUnit.
		if (doUpgrade)
		{
			doUpgrade = false;

			R.InputEnabled = false;
			currentSelectedSlot.AnimateProgress();
		}
	}

	public void ToogleUnitInfoVisible(bool visible, int unitIndex = 0)
	{
		showingUnitInfo = visible;
		this.unitIndex = unitIndex;

		SplashOverlay.self.Splash(0.5f);
	}

	public void ButtonClick(TrainingButton.Action action)
	{
		switch (action)
		{
			case TrainingButton.Action.LevelUpNo:
				// Clearing the delegates drops the handlers the row added, so a later bar
				// animation does not trigger an upgrade.
				currentSelectedSlot.xpBar.del_OnStartAnimProgress = null;
				currentSelectedSlot.xpBar.del_OnEndAnimProgress = null;
				AEPopup.GetPopUpByID("level_up").Hide();
				break;
			case TrainingButton.Action.LevelUpYes:
				doUpgrade = true;
				AEPopup.GetPopUpByID("level_up").Hide();
				break;
		}
	}

	public void UpgradeSelectedUnit()
	{
		GA.FirstPurchaseForGemsAndAfterGemsPurchase(currentSelectedSlot.unit.CharacterID, costGems);

		didUpgrade = true;
		gemsSpent += costGems;

		var unit = currentSelectedSlot.unit;

		unit.Level++;
		GoogleAnaliticsComponent.Instance.LogEvent("levelup", unit.CharacterID, "level_" + unit.Level);

		// A unit that reaches the level of the last listExp entry keeps that level's experience
		// cost for its tier, so its bar shows full; other units restart at 0.
		unit.Experience = unit.Level == data.listExp[data.listExp.Count - 1].level ?
			(int)getCostByTier(data.listExp.Find(obj => obj.level == unit.Level), unit.Tier) : 0;

		AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - costGems);

		// Input comes back together with the row refresh, 0.1 s later.
		TweenEngine.Instance.InvokeDelayed(() =>
		{
			currentSelectedSlot.Refresh();
			R.InputEnabled = true;
			return false;
		}, 0.1f);
	}

	/// <summary>
	/// Example: a level 3 unit below level_max uses the level 4 rows; 50 experience out of 200
	/// gives fraction 0.25, and a coin cost of 40 gives ceil(40 × 0.75) = 30. At level_max the
	/// unit's own rows are used and LevelMaxed is returned first. Next, a level equal to
	/// MaxTrainLevel gives UnitEqualPlayerLevel. Otherwise the price is compared with the gem
	/// balance, and NoMoney reports the shortfall.
	/// </summary>
	public static UnitLevelUpState GetUnitState(UnitInfo unit, out int missMoneyCount, out int costCoins, out float fraction, out float expFull)
	{
		missMoneyCount = 0;
		costCoins = 0;

		float expCur = unit.Experience;

		int lookLevelPlus = unit.Level < AETopMenu.self.Info.level_max ? 1 : 0;

		expFull = getCostByTier(data.listExp.Find(obj => obj.level == unit.Level + lookLevelPlus), unit.Tier);

		float expToFullFraction = expCur / expFull;

		float fullPrice = getCostByTier(data.listCoins.Find(obj => obj.level == unit.Level + lookLevelPlus), unit.Tier);
		costCoins = Mathf.CeilToInt(fullPrice * (1 - expToFullFraction));

		fraction = expToFullFraction;

		Utils.print(string.Format("unitLvl : {0} unitTier : {1} expCur : {2} expFull : {3} expToFullFraction : {4} fullPrice : {5} costCoins : {6}", unit.Level, unit.Tier, expCur, expFull, expToFullFraction, fullPrice, costCoins));

		if (lookLevelPlus == 0)
		{
			return UnitLevelUpState.LevelMaxed;
		}
		else if (self.MaxTrainLevel == unit.Level)
		{
			return UnitLevelUpState.UnitEqualPlayerLevel;
		}
		else
		{
			if (AETopMenuGems.self.Gems >= costCoins)
			{
				return UnitLevelUpState.Upgradeable;
			}
			else
			{
				missMoneyCount = costCoins - AETopMenuGems.self.Gems;
				return UnitLevelUpState.NoMoney;
			}
		}
	}

	public static float getCostByTier(LevelCost lc, Tier tier)
	{
		switch (tier)
		{
			case Tier.I:
				return lc.tier1Cost;	
			case Tier.II:
				return lc.tier2Cost;	
			case Tier.III:
				return lc.tier3Cost;	
			case Tier.IV:
				return lc.tier4Cost;	
			case Tier.V:
				return lc.tier5Cost;	
			case Tier.VI:
				return lc.tier6Cost;	
			case Tier.VII:
				return lc.tier7Cost;	
			case Tier.VIII:
				return lc.tier8Cost;	
			default:
				return -1f;
		}
	}
}
