/*
 * Runs the temple chamber, where the player pays gems or coins to revive units, clear debuffs, or
 * give the squad a random weak or strong stat buff. On entering, it loads the squad, the skill
 * pools and the server prices, copies the prices into the shared dataItems table and shows them on
 * four item panels. A purchase applies its effect locally, plays a matching animation, and when
 * that animation ends shows a result popup. Hiding that popup deducts the price from the displayed
 * balance and adds it to the spent totals. Leaving the scene appends requests for whatever was
 * bought this visit, then loads the previous level; TempleAnimation holds the animation objects
 * the scene switches on and off.
 */
using UnityEngine;
using System;
using ALTEVEL;
using Saga.Common;

/// <summary>
/// One temple offer: its server id, text keys for its panel and for the result popup, an icon
/// sprite name, a price and whether that price is in gems.
/// </summary>
public class TempleDataItem
{
    public string id;
    public string name;
    public string namePop;
    public string desc;
    public string descPop;
    public string icon;
    /// <summary>
    /// Overwritten in Enter from the server price whose id matches, so the literal in dataItems
    /// only shows until prices arrive.
    /// </summary>
    public int cost;
    public bool costInGems;

    /// <summary>
    /// The parameter order differs from the field order: desc comes before namePop and descPop, so
    /// positional entries in dataItems read id, name, desc, popup name, popup desc, icon, cost,
    /// currency.
    /// </summary>
    public TempleDataItem(string id, string name, string desc, string namePop, string descPop, string icon, int cost,
        bool costInGems)
    {
        this.id = id;
        this.name = name;
        this.desc = desc;
        this.namePop = namePop;
        this.descPop = descPop;
        this.icon = icon;
        this.cost = cost;
        this.costInGems = costInGems;
    }
}
public class SceneTemple: Chamber
{
    /// <summary>
    /// Read by fixed index: 0 resurrect, 1 debuff removal, 2 weak buff, 3 strong buff, and
    /// ApplySkillOnSquad and Refresh rely on this order. Being static, prices written in Enter
    /// persist across visits. Entries 2 and 3 have no popup keys because a buff's popup text comes
    /// from the rolled skill.
    /// </summary>
    public static readonly TempleDataItem[] dataItems = new[]
    {
		new TempleDataItem("team_ressurect"               , "txt_skl_tmpl_exp_nam"    , "txt_skl_tmpl_exp_desc", "txt_skl_tmpl_exp_popup_nam"   , "txt_skl_tmpl_exp_popup_desc"   , "a128", 0   , true),
        new TempleDataItem("temple_remove_debuff"         , "txt_tmpl_s02_nam"        , "txt_tmpl_s02_desc"    , "txt_tmpl_cure_done_nam"       , "txt_tmpl_cure_done_desc"       , "a129", 200 , true),
        new TempleDataItem("temple_add_buff_weak"         , "txt_tmpl_s03_nam"        , "txt_tmpl_s03_desc"    , null                           , null                            , "a130", 0   , true),
        new TempleDataItem("temple_add_buff_strong"       , "txt_tmpl_s04_nam"        , "txt_tmpl_s04_desc"    , null                           , null                            , "a131", 0   , true),
    };
    
    public BattleStatsCalculator bsCalc;
    /// <summary>
    /// Panel i shows dataItems[i] in Refresh, so the array needs at least four panels in that same
    /// order.
    /// </summary>
    public TempleItemUI[] items;
	public Camera camTempleAnim;
    
    /// <summary>
    /// Created fresh in each Enter and destroyed in Exit.
    /// </summary>
    private TempleAnimation tanim = null;

	private BattleSlots battleSlots;
    /// <summary>
    /// These flags and totals record what was bought during the current visit; Enter clears them
    /// and the leave handler turns them into requests.
    /// </summary>
    private bool effectsApplied = false;
    private bool trapImmune = false;
    private bool unitsRevived = false;
    private int spentCoins = 0;
    private int spentGems = 0;

	/// <summary>
	/// Buffs add to party.Actions and debuff removal changes party.units; the leave handler sends
	/// these changed values.
	/// </summary>
	private RequestPlayerParty.PlayerPartyResult party;
    private RequestTempleItems.Data data;
    /// <summary>
    /// The item whose price the popup-hide handler charges.
    /// </summary>
    private TempleDataItem selectedItem;
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the buttons and item panels reach the scene through
    /// it.
    /// </summary>
    public static SceneTemple self;

    // This member added to make tutorial skill point growth boost
    // To be applied with the next temple skill purchase 
    [HideInInspector]
    public bool tutorialHighBuffVitApply = false;
    
    protected override void Awake()
    {
        base.Awake();
        self = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
       
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        self = null;
    }

    protected override void Enter()
    {
		// Cleared before anything else so a repeat visit does not resend the previous visit's
		// purchases.
		effectsApplied = false;
		trapImmune = false;
        unitsRevived = false;
        spentCoins = 0;
        spentGems = 0;

        // The animation prefab is parented to the dedicated camera at a fixed local offset so it
        // renders in that camera's view.
        tanim = (Instantiate(Resources.Load("temple_animation") as GameObject) as GameObject).GetComponent<TempleAnimation>();
		tanim.transform.parent = camTempleAnim.transform;
		tanim.transform.localPosition = new Vector3(0, -20.48f, -8);

		// Runs when the player leaves the scene; everything bought is reported only here.
		AETopMenu.OnLeaveSceneDelegated = () => 
		{
			if(effectsApplied)
			{
				// check ch army effects were changed
				// appending vector of requests
				UnifiedRequest.Instance.AppendRequest (new[] {
                    RequestMode.TempleUpdateUnits,                
                });
				                
				if (trapImmune) {
                    UnifiedRequest.Instance.AppendRequest (new[] {
                        RequestMode.TrapImmune
					});
				}
				
                UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());                
                // Stats are recomputed from the changed party so the server gets post-temple HP
                // and persistent effects for each unit.
                UnifiedRequest.Instance.AppendInputField(InputParam.TempleUnits,RequestTempleUpdateUnitStats.CreateNotifyBattleUnitDataList(bsCalc.calcStats(party.units,party.Actions)));
                UnifiedRequest.Instance.AppendInputField(InputParam.PlayerEffects,party.Actions);
                // The spent totals travel only inside this branch, alongside the unit update.
                UnifiedRequest.Instance.AppendInputField(InputParam.SpentCoins, spentCoins);
                UnifiedRequest.Instance.AppendInputField(InputParam.SpentGems, spentGems);
			}	
            // Resurrection is not applied on the client; the ReviveUnits request carries it.
            if (unitsRevived)
            {
                UnifiedRequest.Instance.AppendRequest(new[] {
                    RequestMode.ReviveUnits,
                });

                UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
            }

            Utils.LoadLastLevel();
		};

        // Both handlers must be removed in Exit; otherwise they pile up over visits and one popup
        // hide would charge the price several times.
        BuyPremiumPopUp.Instance.Popup.OnDidHide += Refresh;
        TemplePopupEffectApplied.self.Popup.OnDidHide += pop_temple_effects_applied_on_did_hide;

        AETopMenu.self.RequestData((finilize) =>
        {
            // REQUEST BATTLE DATA
            UnifiedRequest.Instance.AppendRequest(new [] { 
                    RequestMode.PlayerParty,
                    RequestMode.TempleItems,                
                    });
            UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
            // Party and temple items come back in one response, so the price merge and Refresh
            // below both see complete data.
            UnifiedRequest.Instance.Send((data) =>
            {
                party = data.Squad;

                // CREATE BATTLE ARMY
                battleSlots = bsCalc.calcStats(party.units,party.Actions);
                
                this.data = data.TempleItems;
						// Each server price is matched to a table entry by id, taking the gems
						// field for gem-priced entries and coins otherwise. Example: a price with
						// id temple_remove_debuff, gems 150 and coins 3000 sets entry 1's cost to
						// 150. Entries with no match keep their previous cost.
						for(var i = 0 ; i < data.TempleItems.lcost.Count; i++)
						{
							for(var j = 0 ; j < dataItems.Length; j++)
							{
								if(data.TempleItems.lcost[i].id.Equals(dataItems[j].id))
								{
									dataItems[j].cost = dataItems[j].costInGems ? data.TempleItems.lcost[i].gems : data.TempleItems.lcost[i].coins;
								}
							}
						}

                Refresh();

                finilize();

                // Entering the base chamber only after the data is in place means the panels never
                // show without server prices.
                base.Enter();

                // Tutorial steps resume here unless the tutorial is finished or sits at that one
                // step.
                if (!TutorialManager.Instance.TutorialComplete && TutorialManager.Instance.CurrentStep != TutorialStep.State_07_033)
                {
                    TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.CurrentStep);
                }
            });
        });
    }

    protected override void Exit()
    {
        Destroy(tanim.gameObject);

        BuyPremiumPopUp.Instance.Popup.OnDidHide -= Refresh;
        TemplePopupEffectApplied.self.Popup.OnDidHide -= pop_temple_effects_applied_on_did_hide;

        base.Exit();
    }

    /// <summary>
    /// Applies the chosen effect at once, picks the animations to play, fills the result popup and
    /// schedules the popup after the main animation. The price is charged later, when the popup is
    /// hidden.
    /// </summary>
    public void ApplySkillOnSquad(TempleDataItem item, TempleItemUI.Type type)
    {
        selectedItem = item;

        SkillInfo buff = null;

        var strong = false;

        switch (type)
        {
            case TempleItemUI.Type.BuffHigh:
                {
                    effectsApplied = true;
                    AESoundManager.Instance.PlaySFX("temple_blessing_premium");
                    // The tutorial flag forces the skill with that id; otherwise the integer
                    // Random.Range picks an index from 0 to Count - 1, so the pool must not be
                    // empty.
                    buff = tutorialHighBuffVitApply ? data.skills_high.Find(obj => obj.SkillID.Equals("skl_tmpl_strong_extra_vit")) : data.skills_high[UnityEngine.Random.Range(0, data.skills_high.Count)];
                    BattleStatsCalculator.applyPlayerEffects(party.Actions, buff);
                    // The tutorial override applies to a single purchase only.
                    tutorialHighBuffVitApply = false;

                    GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "temple_add_buff_strong", item.cost);
                    GA.FirstPurchaseForGemsAndAfterGemsPurchase("temple_add_buff_strong", item.cost);

                    // A strong buff always plays the all-stats animation, whatever stat it raises.
                    strong = true;

                    break;
                }
            case TempleItemUI.Type.BuffLow:
                {
                    effectsApplied = true;
                    AESoundManager.Instance.PlaySFX("temple_blessing");
                    buff = data.skills_low[UnityEngine.Random.Range(0, data.skills_low.Count)];
                    BattleStatsCalculator.applyPlayerEffects(party.Actions, buff);

                    GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "temple_add_buff_weak", item.cost);
                    GA.FirstPurchaseForGemsAndAfterGemsPurchase("temple_add_buff_weak", item.cost);

                    break;
                }

            case TempleItemUI.Type.Clear:
                {
                    effectsApplied = true;
                    trapImmune = true;
                    AESoundManager.Instance.PlaySFX("temple_remove_curse");
                    tanim.anim_cure.gameObject.SetActive(true);
                    tanim.anim_cure.AnimationName = "animation";
                    // Debuffs are removed from every unit right away; trapImmune also adds the
                    // trap-immunity request on leave.
                    BattleStatsCalculator.applyPlayerRemoveDebuffs(party.units);
                    // The popup uses entry 1 (debuff removal) of dataItems for its icon and text.
                    TemplePopupEffectApplied.self.uicon.SetSprite(dataItems[1].icon);
                    TemplePopupEffectApplied.self.lb_title.text = LocalLang.findTextWithStringId(dataItems[1].namePop);
                    TemplePopupEffectApplied.self.lb_desc.text = LocalLang.findTextWithStringId(dataItems[1].descPop);

                    GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "temple_remove_debuffs", item.cost);
                    GA.FirstPurchaseForGemsAndAfterGemsPurchase("temple_remove_debuffs", item.cost);

                    break;
                }
            case TempleItemUI.Type.Resurrect:
                {
                    unitsRevived = true;
                    AESoundManager.Instance.PlaySFX("temple_ressurect");
                    tanim.anim_heal.gameObject.SetActive(true);
                    tanim.anim_heal.AnimationName = "animation";
                    // The popup uses entry 0 (resurrect) of dataItems for its icon and text.
                    TemplePopupEffectApplied.self.uicon.SetSprite(dataItems[0].icon);
                    TemplePopupEffectApplied.self.lb_title.text = LocalLang.findTextWithStringId(dataItems[0].namePop);
                    TemplePopupEffectApplied.self.lb_desc.text = LocalLang.findTextWithStringId(dataItems[0].descPop);

                    GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "temple_ressurect", item.cost);
                    GA.FirstPurchaseForGemsAndAfterGemsPurchase("temple_ressurect", item.cost);

                    break;
                }
        }

        // Only buffs reach this block; a weak buff's animation is chosen by its main stat, and a
        // stat outside these five plays none.
        if (buff != null)
        {
            if (strong)
            {
                tanim.anim_stats_all.gameObject.SetActive(true);
                tanim.anim_stats_all.AnimationName = "animation";
            }
            else
            {
                switch (buff.mainAction.Stats)
                {
                    case SkillStats.Vitality:
                        {
                            tanim.anim_vit.gameObject.SetActive(true);
                            tanim.anim_vit.AnimationName = "animation";
                            break;
                        }
                    case SkillStats.Strength:
                        {
                            tanim.anim_str.gameObject.SetActive(true);
                            tanim.anim_str.AnimationName = "animation";
                            break;
                        }
                    case SkillStats.Dexterity:
                        {
                            tanim.anim_dex.gameObject.SetActive(true);
                            tanim.anim_dex.AnimationName = "animation";
                            break;
                        }
                    case SkillStats.Intelligence:
                        {
                            tanim.anim_int.gameObject.SetActive(true);
                            tanim.anim_int.AnimationName = "animation";
                            break;
                        }
                    case SkillStats.AllStats:
                        {
                            tanim.anim_stats_all.gameObject.SetActive(true);
                            tanim.anim_stats_all.AnimationName = "animation";
                            break;
                        }
                }
            }

            // The buff's popup shows the rolled skill's own icon, name and description rather than
            // the item's.
            TemplePopupEffectApplied.self.uicon.SetSprite(
            SpriteManager.findManagerByNameOrAdd("skills").findSpriteByName(buff.Icon, null));
            TemplePopupEffectApplied.self.lb_title.text = LocalLang.findTextWithStringId(buff.Name);
            TemplePopupEffectApplied.self.lb_desc.text = LocalLang.findTextWithStringId(buff.Description);
        }

        // The main animation plays for every purchase, and its length sets the delay below.
        tanim.anim.gameObject.SetActive(true);
        tanim.anim.AnimationName = "animation";

	// After the main animation's track-0 duration, each animation switched on above is switched
	// off again and the result popup is shown.
	TweenEngine.Instance.InvokeDelayed(() =>
	{	
        if (tanim.anim_cure.gameObject.activeSelf)
        {
            tanim.anim_cure.AnimationName = String.Empty; ;
            tanim.anim_cure.gameObject.SetActive(false);
        }

        if (tanim.anim_heal.gameObject.activeSelf)
        {
            tanim.anim_heal.AnimationName = String.Empty; ;
            tanim.anim_heal.gameObject.SetActive(false);
        }

        // The same buff and strong values are tested again, so exactly the object switched on
        // earlier is switched off.
        if (buff != null)
        {
            if (strong)
            {
                tanim.anim_stats_all.AnimationName = String.Empty; ;
                tanim.anim_stats_all.gameObject.SetActive(false);
            }
            else
            {
                switch (buff.mainAction.Stats)
                {
                    case SkillStats.Vitality:
                        {
                            tanim.anim_vit.AnimationName = String.Empty; ;
                            tanim.anim_vit.gameObject.SetActive(false);
                            break;
                        }
                    case SkillStats.Strength:
                        {
                            tanim.anim_str.AnimationName = String.Empty; ;
                            tanim.anim_str.gameObject.SetActive(false);
                            break;
                        }
                    case SkillStats.Dexterity:
                        {
                            tanim.anim_dex.AnimationName = String.Empty; ;
                            tanim.anim_dex.gameObject.SetActive(false);
                            break;
                        }
                    case SkillStats.Intelligence:
                        {
                            tanim.anim_int.AnimationName = String.Empty; ;
                            tanim.anim_int.gameObject.SetActive(false);
                            break;
                        }
                    case SkillStats.AllStats:
                        {
                            tanim.anim_stats_all.AnimationName = String.Empty; ;
                            tanim.anim_stats_all.gameObject.SetActive(false);
                            break;
                        }
                }
            }
        }

        tanim.anim.AnimationName = String.Empty;
        tanim.anim.gameObject.SetActive(false);

        // Hiding this popup later triggers the charge in pop_temple_effects_applied_on_did_hide.
        TemplePopupEffectApplied.self.Show();
		return false;
		}, tanim.anim.state.GetCurrent(0).Animation.Duration);
    }

    /// <summary>
    /// Only DismissAppliedPopup does anything; hiding the popup is what leads to the charge.
    /// </summary>
    public void ButtonClick(TempleButton.Action action)
    {
        switch (action)
        {
            case TempleButton.Action.DismissAppliedPopup:
                TemplePopupEffectApplied.self.Hide();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Pushes the four table entries into the four panels by index, so new prices and balances show
    /// after loading or after a charge.
    /// </summary>
    public void Refresh()
    {
        for (var ii = 0; ii < 4; ii++)
        {
            items[ii].SetData(dataItems[ii]);
        }
    }

    /// <summary>
    /// Charges the last applied item in its own currency and adds it to the visit total. Example:
    /// with 500 gems shown and a price of 200, spentGems grows by 200 and the display becomes 300.
    /// </summary>
    void pop_temple_effects_applied_on_did_hide()
    {
        if (selectedItem.costInGems)
        {
            AESoundManager.Instance.PlaySFX("buy_with_gems");
            spentGems += selectedItem.cost;
            AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - selectedItem.cost, true);
        }
        else
        {
            AESoundManager.Instance.PlaySFX("buy_with_gold");
            spentCoins += selectedItem.cost;
            AETopMenuGold.self.UpdateGold(AETopMenuGold.self.Gold - selectedItem.cost, true);
        }

        Refresh();
    }
}

/// <summary>
/// Holds the skeleton animations for the main effect, healing, curing and each stat buff;
/// SceneTemple switches them on and off by hand.
/// </summary>
public class TempleAnimation : MonoBehaviour
{
   
    
    public SkeletonAnimation anim;
    public SkeletonAnimation anim_heal;
    public SkeletonAnimation anim_cure;

    public SkeletonAnimation anim_vit;
    public SkeletonAnimation anim_str;
    public SkeletonAnimation anim_dex;
    public SkeletonAnimation anim_int;
    public SkeletonAnimation anim_stats_all;

    /// <summary>
    /// Everything starts hidden, including this object, so nothing plays until a purchase switches
    /// it on.
    /// </summary>
    void Start()
    {
        anim_heal.gameObject.SetActive(false);
        anim_cure.gameObject.SetActive(false);

        anim_vit.gameObject.SetActive(false);
        anim_str.gameObject.SetActive(false);
        anim_dex.gameObject.SetActive(false);
        anim_int.gameObject.SetActive(false);
        anim_stats_all.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }

}
