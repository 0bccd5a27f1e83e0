/*
 * Runs the mercenary shop scene. On Enter it fetches the unit list and the timer, then shows the
 * units of one tier at a time in a scroll view. Each hire lowers the top menu gem count and is
 * recorded locally in newUnitsIDs. A hire flows from the buy_unit popup through ButtonClick, the
 * receive animation and the received_unit popup back to refreshUI, which hides bought units.
 * Purchases are only sent when the player leaves, through the leave delegate that Enter sets. Each
 * handler Enter subscribes is unsubscribed in Exit, which keeps them paired across visits.
 */
using UnityEngine;
using System.Collections;
using Saga.Database;
using System.Collections.Generic;

public class SceneMercenaries : Chamber
{		
	#region Class members
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; MercenariesUIItem and the leave delegate reach the
	/// scene through it.
	/// </summary>
	public static SceneMercenaries self;			
	
	public SpriteRenderer receiveUnitIcon;			
	
	public TMPro.TextMeshPro lb_remark;
	public TMPro.TextMeshPro lb_timer;
	
	public TMPro.TextMeshPro lb_pop_merc_price;		
	
	public AEScrollViewHandler scrollView;
	public GameObject placeholder;
	
	private bool showUnitInfo = false;
	
	/// <summary>
	/// Holds the full unit list from the server; refreshUI rebuilds units from it, so it must not
	/// be filtered.
	/// </summary>
	private MercenaryInfoList unitsAllImutable = new MercenaryInfoList();
	
	/// <summary>
	/// Holds the units of currentTier not yet hired in this visit; the scroll view reads its row
	/// count and its rows from it.
	/// </summary>
	private MercenaryInfoList units = new MercenaryInfoList ();
	/// <summary>
	/// Holds the hires made during this visit, which are sent as BuyUnits when the scene is left;
	/// refreshUI skips any unit listed here.
	/// </summary>
	private ItemIDCountList newUnitsIDs = new ItemIDCountList ();
	/// <summary>
	/// Milliseconds until the timer ends; coUpdateTimer counts it down by 1000 each second.
	/// </summary>
	long timeLeft;
	
	private Saga.Common.Tier currentTier;
	
	public BattleStatsCalculator bsCalc;
	public GameObject mainUI;
	public GameObject unitInfoUI;
	BattleSlots bs = new BattleSlots();
	
	/// <summary>
	/// The unit picked by a row button; it is read by the buy_unit popup, DoHire, the receive
	/// animation handler and on_splash.
	/// </summary>
	[HideInInspector]
	public MercenaryInfo SelectedUnit;
	/// <summary>
	/// True when the max-level price was chosen; the popup price and DoHire then use unitPriceMax
	/// instead of unitPrice.
	/// </summary>
	[HideInInspector]
	public bool SelectedUnitWithMaxLvl;
	#endregion
	
	protected override void Awake ()
	{
		base.Awake ();
		self = this;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		self = null;
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		// The scroll view pulls its row count and row content through these two delegates, both of
		// which read units.
		scrollView.del_ItemsCount = ItemsCount;
		scrollView.del_SetItemAtRow = SetItemAtRow;
	}
		
	protected override void Enter ()
	{
		units.Clear ();
		newUnitsIDs.Clear ();
		
		showUnitInfo = false;
		
		bs.Clear();
		scrollView.gameObject.SetActive(true);
		placeholder.SetActive(false);
		unitInfoUI.SetActive(false);
		currentTier = Saga.Common.Tier.tier_1;
		
		// Leaving first closes the unit info view if it is open. Otherwise, if anything was hired,
		// each hire is logged with the price found by matching UnitID text in unitsAllImutable.
		// The save request carrying newUnitsIDs is then queued and the last level is loaded.
		AETopMenu.OnLeaveSceneDelegated = delegate () {

			if (showUnitInfo)
			{
				self.ShowUnitInfo(false);
			}
			else if (newUnitsIDs.Count != 0)
			{
				for (int i = 0; i < newUnitsIDs.Count; i++) 
				{
					GoogleAnaliticsComponent.Instance.LogEvent ("currency_gems", "spent", newUnitsIDs[i].id, unitsAllImutable.Find(delegate(MercenaryInfo obj) {return obj.UnitID.ToString().Equals(newUnitsIDs[i].id);}).unitPrice);
					GA.FirstPurchaseForGemsAndAfterGemsPurchase (newUnitsIDs[i].id, 0);
				}
				
				ALTEVEL.UnifiedRequest.Instance.AppendRequest (ALTEVEL.RequestMode.MercenariesSave);
				ALTEVEL.UnifiedRequest.Instance.AppendInputField (ALTEVEL.InputParam.BuyUnits, newUnitsIDs);
				
				ALTEVEL.Utils.LoadLastLevel();
			}
			else
			{
				ALTEVEL.Utils.LoadLastLevel();
			}
		};

		ReceiveUnitAnimationControler.Instance.delOnHide += anim_received_unit_on_hide;
		SplashOverlay.self.OnSplashFull += on_splash;
		
		AEPopup.GetPopUpByID("received_unit").OnDidHide += pop_receive_unit_on_did_hide;
		BuyPremiumPopUp.Instance.Popup.OnDidHide += scrollView.ReloadData;
		AEPopup.GetPopUpByID("buy_unit").OnWillShow += pop_buy_unit_on_will_show;
		
		// The unit request is appended inside RequestData's callback and sent with it; finilize is
		// called once the reply is in, before the UI is built.
		AETopMenu.self.RequestData (delegate(ALTEVEL.voidEmpty finilize) {

			ALTEVEL.UnifiedRequest.Instance.AppendRequest (ALTEVEL.RequestMode.Mercenaries);
			
			ALTEVEL.UnifiedRequest.Instance.Send(delegate (ALTEVEL.UnifiedRequest.Output data) {
				
				// A separate copy is needed because units is set to the reply's list and refreshUI
				// clears units before refilling it.
				unitsAllImutable = new MercenaryInfoList();
				unitsAllImutable.AddRange(data.Mercenaries.mercenaries);
				
				this.units = data.Mercenaries.mercenaries;	
				timeLeft = data.Mercenaries.timeLeft;	
				ALTEVEL.Utils.print (" =========>>>> timeLeft : " + timeLeft);
				finilize();
				
				refreshUI();
		
				// base.Enter runs only after the data has arrived and the UI is built.
				base.Enter ();
				
				StartCoroutine ("coUpdateTimer");

			});
		});
	}
	
	protected override void Exit ()
	{
		StopCoroutine ("coUpdateTimer");
		
		ReceiveUnitAnimationControler.Instance.delOnHide -= anim_received_unit_on_hide;
		SplashOverlay.self.OnSplashFull -= on_splash;
		
		AEPopup.GetPopUpByID("received_unit").OnDidHide -= pop_receive_unit_on_did_hide;
		BuyPremiumPopUp.Instance.Popup.OnDidHide -= scrollView.ReloadData;
		AEPopup.GetPopUpByID("buy_unit").OnWillShow -= pop_buy_unit_on_will_show;
		
		base.Exit ();
	}

	private int ItemsCount()
	{
		return units.Count;
	}
	
	private void SetItemAtRow(GameObject item, int index)
	{
		item.GetComponent<MercenariesUIItem>().SetUnit(units[index]);
	}
	
	/// <summary>
	/// Rebuilds units for currentTier, skipping hired units, and records which tiers still have any
	/// unit. If currentTier has none but another tier does, currentTier switches to the first tier
	/// with a unit found while iterating hasTier and the method runs again; that pass finds units,
	/// so the recursion goes only one level deep. With no units at all, the list is replaced by the
	/// placeholder and every tier button is disabled.
	/// </summary>
	void refreshUI() 
	{
		units.Clear();
		
		// Every tier starts as false so that the button states below can index all eight keys.
		Dictionary<Saga.Common.Tier, bool> hasTier = new Dictionary<Saga.Common.Tier, bool> ();
		hasTier.Add(Saga.Common.Tier.tier_1, false);
		hasTier.Add(Saga.Common.Tier.tier_2, false);
		hasTier.Add(Saga.Common.Tier.tier_3, false);
		hasTier.Add(Saga.Common.Tier.tier_4, false);
		hasTier.Add(Saga.Common.Tier.tier_5, false);
		hasTier.Add(Saga.Common.Tier.tier_6, false);
		hasTier.Add(Saga.Common.Tier.tier_7, false);
		hasTier.Add(Saga.Common.Tier.tier_8, false);

		for (int i = 0; i < unitsAllImutable.Count; i++) 
		{
			MercenaryInfo mi = unitsAllImutable[i];

			// Units hired in this visit are left out and do not count towards their tier.
			if(newUnitsIDs.Find(delegate(ItemIDCount obj) {
					return obj.id.Equals(mi.UnitID);
				})!=null) continue;
				
			hasTier[mi.Tier] = true;
			
			if(mi.Tier == currentTier)
			{
				units.Add(mi);
			}
		}
		
		if (hasTier.ContainsValue(true)) {
			
			if(units.Count == 0) {
				foreach (KeyValuePair<Saga.Common.Tier, bool> item in hasTier) {
					if(item.Value) {
						
						currentTier = item.Key;
						refreshUI();
						return;
					}
				}
			}
			
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier1).Active = hasTier[Saga.Common.Tier.tier_1];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier2).Active = hasTier[Saga.Common.Tier.tier_2];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier3).Active = hasTier[Saga.Common.Tier.tier_3];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier4).Active = hasTier[Saga.Common.Tier.tier_4];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier5).Active = hasTier[Saga.Common.Tier.tier_5];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier6).Active = hasTier[Saga.Common.Tier.tier_6];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier7).Active = hasTier[Saga.Common.Tier.tier_7];
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier8).Active = hasTier[Saga.Common.Tier.tier_8];
			
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier1).Highlighted = currentTier == Saga.Common.Tier.tier_1;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier2).Highlighted = currentTier == Saga.Common.Tier.tier_2;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier3).Highlighted = currentTier == Saga.Common.Tier.tier_3;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier4).Highlighted = currentTier == Saga.Common.Tier.tier_4;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier5).Highlighted = currentTier == Saga.Common.Tier.tier_5;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier6).Highlighted = currentTier == Saga.Common.Tier.tier_6;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier7).Highlighted = currentTier == Saga.Common.Tier.tier_7;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier8).Highlighted = currentTier == Saga.Common.Tier.tier_8;
			
			// The scroll is reset to the first row before reloading, so a tier switch starts at
			// the top.
			scrollView.SetScrollToItem (0);
			scrollView.ReloadData ();
		
		} else {
			
			scrollView.gameObject.SetActive(false);
			placeholder.SetActive(true);
			
			// null_tier matches none of the checks below, so no tier button stays highlighted and
			// the remark panel is hidden.
			currentTier = Saga.Common.Tier.null_tier;
			
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier1).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier2).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier3).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier4).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier5).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier6).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier7).Active = false;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier8).Active = false;
			
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier1).Highlighted = currentTier == Saga.Common.Tier.tier_1;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier2).Highlighted = currentTier == Saga.Common.Tier.tier_2;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier3).Highlighted = currentTier == Saga.Common.Tier.tier_3;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier4).Highlighted = currentTier == Saga.Common.Tier.tier_4;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier5).Highlighted = currentTier == Saga.Common.Tier.tier_5;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier6).Highlighted = currentTier == Saga.Common.Tier.tier_6;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier7).Highlighted = currentTier == Saga.Common.Tier.tier_7;
			MercenariesButton.FindByAction(MercenariesButton.Action.ShowTier8).Highlighted = currentTier == Saga.Common.Tier.tier_8;
		}
		
		// Only tier 2 shows the remark panel with its description text.
		switch(currentTier) {
			
			case Saga.Common.Tier.tier_2:
			{
				lb_remark.transform.parent.gameObject.SetActive(true);
				lb_remark.text = LocalLang.findTextWithStringId("txt_mercenray_t2_desc");
				
				break;
			}
			default:
			{
				lb_remark.transform.parent.gameObject.SetActive(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs on SplashOverlay's OnSplashFull event after ShowUnitInfo starts a splash; showUnitInfo,
	/// which is set before the splash, decides whether the unit info or the main list is shown.
	/// </summary>
	void on_splash ()
	{	
		if(showUnitInfo) {
			
			unitInfoUI.SetActive(true);
			
			// bs holds only the selected unit's calculated stats, which are shown at index 0.
			bs.Clear();
			bs.Add(bsCalc.calcStatsSingle(SelectedUnit));
			AEUnitInfo.self.gameObject.SetActive(true);
			AEUnitInfo.self.SetUnitsInfo(bs, 0);
			
			mainUI.SetActive(false);
			
		} else {
			
			AEUnitInfo.self.gameObject.SetActive(false);
			unitInfoUI.SetActive(false);
			
			mainUI.SetActive(true);
		}
	}
	
	/// <summary>
	/// Closing the received_unit popup rebuilds the list, which now omits the hired unit, and
	/// clears the selection.
	/// </summary>
	void pop_receive_unit_on_did_hide ()
	{
		refreshUI();
		SelectedUnit = null;
	}
	
	/// <summary>
	/// Runs when the receive animation hides; it shows the hired unit's sprite and opens the
	/// received_unit popup, so SelectedUnit must still be set here.
	/// </summary>
	void anim_received_unit_on_hide ()
	{		
		receiveUnitIcon.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(SelectedUnit.Skin);
		
		AEPopup.GetPopUpByID("received_unit").Show();
	}
	
	void pop_buy_unit_on_will_show ()
	{
		lb_pop_merc_price.text = (SelectedUnitWithMaxLvl ? SelectedUnit.unitPriceMax : SelectedUnit.unitPrice).ToString();
	}
	
	/// <summary>
	/// Counts timeLeft down once per second while it is not negative, then clears the label.
	/// </summary>
	private IEnumerator coUpdateTimer ()
	{
		while (timeLeft >= 0) 
		{
			// Milliseconds are truncated to whole seconds and split into h:m:s, e.g. 3,723,000 ms
			// gives 3723 s, then h = 1, m = 2, s = 3 and the label 01:02:03; argument 3 is the
			// coloured colon placed between the fields.
			int total = ((int)(timeLeft * 0.001f));
			
			int h = Mathf.FloorToInt(total / 3600f);
			total -= h * 3600;
			int m = Mathf.FloorToInt(total / 60f);
			total -= m * 60;
			int s = total;
			
			lb_timer.text = string.Format("{0}{3}{1}{3}{2}", (h < 10 ? "0" + h : h.ToString()), (m < 10 ? "0" + m : m.ToString()), (s < 10 ? "0" + s : s.ToString()), "<#ffc000>:</color>");
			
			yield return new WaitForSeconds (1);
			timeLeft -= 1000L;
		}
		
		lb_timer.text = string.Empty;
	}

	/// <summary>
	/// The flag must be set before the splash starts, because on_splash reads it.
	/// </summary>
	public void ShowUnitInfo(bool show) {
		
		showUnitInfo = show;
		
		SplashOverlay.self.Splash (0.5f);
	}
	
	public void ButtonClick(MercenariesButton.Action action)
	{
		switch (action) 
		{
			case MercenariesButton.Action.CancelHire:
			{
				AEPopup.GetPopUpByID("buy_unit").Hide();
				break;
			}
			case MercenariesButton.Action.DoHire: 
			{
				AEPopup.GetPopUpByID("buy_unit").Hide();
				
				// The top menu gem count is lowered by the chosen price; the hire is only recorded
				// in newUnitsIDs here and is sent when the scene is left.
				AETopMenuGems.self.UpdateGems (AETopMenuGems.self.Gems - (SelectedUnitWithMaxLvl ? SelectedUnit.unitPriceMax : SelectedUnit.unitPrice), false);	
				newUnitsIDs.Add (new  ItemIDCount (SelectedUnit.UnitID, 0, SelectedUnitWithMaxLvl));
				
				ReceiveUnitAnimationControler.Instance.Show (LocalLang.findTextWithStringId(SelectedUnit.Name));	
		
				GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", SelectedUnit.UnitID, 1);
				
				break;
			}
			case MercenariesButton.Action.ShowTier1: 
			{
				// Choosing the tier already shown does nothing, so the list is neither rebuilt nor
				// scrolled back to the top.
				if(currentTier == Saga.Common.Tier.tier_1) return;
				currentTier = Saga.Common.Tier.tier_1;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier2:
			{
				if(currentTier == Saga.Common.Tier.tier_2) return;
					currentTier = Saga.Common.Tier.tier_2;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier3:
			{
				if(currentTier == Saga.Common.Tier.tier_3) return;
					currentTier = Saga.Common.Tier.tier_3;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier4:
			{
				if(currentTier == Saga.Common.Tier.tier_4) return;
					currentTier = Saga.Common.Tier.tier_4;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier5:
			{
				if(currentTier == Saga.Common.Tier.tier_5) return;
					currentTier = Saga.Common.Tier.tier_5;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier6:
			{
				if(currentTier == Saga.Common.Tier.tier_6) return;
					currentTier = Saga.Common.Tier.tier_6;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier7:
			{
				if(currentTier == Saga.Common.Tier.tier_7) return;
					currentTier = Saga.Common.Tier.tier_7;
				
				refreshUI();
				break;
			}
			case MercenariesButton.Action.ShowTier8:
			{
				if(currentTier == Saga.Common.Tier.tier_8) return;
					currentTier = Saga.Common.Tier.tier_8;
				
				refreshUI();
				break;
			}
		} 
	}
}
