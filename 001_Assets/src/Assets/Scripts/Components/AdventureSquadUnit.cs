/*
 * Shows one squad member's portrait, HP text and bar, death marker and a scrolling row of effect
 * icons. It also sends button taps to the potion and unit-info popups. Each instance adds itself
 * to a static list on Awake and removes itself on OnDestroy, so FindByUnitID can reach the display
 * for a unit. SetUnit stores the unit, rebuilds a filtered effect list and reloads the scroll
 * view, which then pulls its rows back through the delegates hooked up in OnEnable. OnDisable
 * unhooks those delegates and drops the unit, so SetUnit has to run again after the object is
 * re-enabled.
 */
using Saga.Database.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;

public class AdventureSquadUnit : MonoBehaviour, IUnitUsePotion
{
	/// <summary>
	/// Shared by all instances. An entry stays in the list while its object is disabled and leaves
	/// only when the object is destroyed.
	/// </summary>
	public static List<AdventureSquadUnit> items = new List<AdventureSquadUnit>();
	
	public static AdventureSquadUnit FindByUnitID(string id)
	{
		// Returns the first display whose unit has a matching UnitID, or null if there is none.
		// Displays with no unit are skipped.
		return items.Find ((AdventureSquadUnit obj) => {
			return obj.unit != null && obj.unit.Entity.UnitID.Equals( id );
		});
	}
	
	public UnityEngine.GameObject glow;
	public AdventureSquadUnitButton bt_menu;
	public SpriteRenderer icon;
	public GameObject dead;
	public HPBarHandler hpBar;
	public TMPro.TextMeshPro lb_hp;
	
	public AEScrollViewHandler scrollEffects;
	public GameObject[] trails;
	
	private BattleSlotBase unit;
	private EffectList effects = new EffectList();
	private int pop_buttons_on_at_frame = 0;
	
	private void Awake ()
	{
		items.Add( this );
		glow.SetActive(false);
		dead.SetActive(false);
		scrollEffects.gameObject.SetActive(true);
	}
	
	private void OnEnable ()
	{
		scrollEffects.del_ItemsCount = new delItemsCount( ItemsCount );
		scrollEffects.del_SetItemAtRow = new delSetItemAtRow( SetItemAtRow );
	}
	private void OnDisable ()
	{
		// clear data 
		scrollEffects.del_ItemsCount = null;
		scrollEffects.del_SetItemAtRow = null;
		unit = null;
	}
	
	private void OnDestroy ()
	{
		items.Remove( this );
	}
	
	private int ItemsCount() { return effects.Count; }
	private void SetItemAtRow (GameObject obj, int index)
	{
		// The index points into the filtered copy, not into unit.effects, so it agrees with the
		// count from ItemsCount. Realtime effects show their persistent icon, and all others show
		// their big icon.
		Effect e = effects [index];
		ALTEVEL.Utils.printFormat("{0} effect[{1}] : {2}", LocalLang.findTextWithStringId( unit.Entity.Name ), index, e.isRealtime? e.action.AsPersistentAction.PersistentIcon : e.action.getBigIcon());
		
		SpriteSplit ss = new SpriteSplit();
		SpriteManager.findManagerByNameOrAdd("persistent_actions_icons").findSpriteAndMaskByName(e.isRealtime? e.action.AsPersistentAction.PersistentIcon : e.action.getBigIcon(), out ss.rgb, out ss.a);
		Utils.SetSplitSprite( obj.GetComponent<SpriteRenderer>(), ss );
		
	}
	
	public void UsePotion (string trail)
	{
		Utils.print ("trail : " + trail);
		if(trail != null) {
			foreach(GameObject trailObj in trails) {
				// Matches on a substring of the prefab name. Only the first match is spawned, 4
				// units along -Z from the icon.
				if(trailObj != null && trailObj.name.Contains(trail)) {
					Instantiate (trailObj, icon.transform.position - Vector3.forward * 4, Quaternion.identity);
					break;
				}
			}
		}
	}
	
	public void RefreshUI ()
	{
		SceneAdventures.self.UpdateSquadUI ();
	}
	
	public void SetUnit (BattleSlotBase unit)
	{
		// If there was no previous unit, the bar jumps straight to its value; otherwise it
		// animates over 0.75. For example, 30 of 120 HP gives a progress of 0.25.
		bool firstTime = (this.unit == null);
		
		this.unit = unit;
		
		if(unit != null)
		{
			icon.sprite = SpriteManager.findManagerByNameOrAdd ("characters").findSpriteByName (unit.Entity.Skin, null);
			
			int maxHP, curHP;
			Utils.CalcUnitHP (unit, out curHP, out maxHP);
			
			dead.SetActive(!unit.Alive);
			lb_hp.text = curHP + "/" + maxHP;
			
			hpBar.AnimateProgress ((float)curHP / (float)maxHP, firstTime? 0 : 0.75f);
			
			// Keeps only the effects that Utils.WillShowEffect accepts, so the scroll list can be
			// shorter than unit.effects.
			effects.Clear ();
			foreach(Effect item in unit.effects)
			{
				if(!Utils.WillShowEffect(unit, item)) continue;
				effects.Add (item);
			}
			scrollEffects.ReloadData();
			
			Utils.print (LocalLang.findTextWithStringId (unit.Entity.Name) + " , effects count : " + effects.Count); 
		}
		else
		{
			icon.sprite = null;
			
			lb_hp.text = string.Empty;
			hpBar.Ammount = 0;
		}
	}
	
	public void ButtonClick (AdventureSquadUnitButton.Action action)
	{
		switch (action) 
		{
			// A single tap opens the potion popup, while a double tap or a long press opens unit
			// info.
			case AdventureSquadUnitButton.Action.ShowPotionsOrUnitInfo:
				SquadUsePotionPopUp.self.Show(SceneAdventures.self.inventory.items, SceneAdventures.self.bsc, unit, this);
				break;
		}
	}
	public void ButtonDoubleClick (AdventureSquadUnitButton.Action action)
	{
		switch (action) 
		{
		case AdventureSquadUnitButton.Action.ShowPotionsOrUnitInfo:
			SceneAdventures.self.UnitInfoShow(unit);
			break;
		}
	}
	public void ButtonLongClick (AdventureSquadUnitButton.Action action)
	{
		switch (action) 
		{
		case AdventureSquadUnitButton.Action.ShowPotionsOrUnitInfo:
			SceneAdventures.self.UnitInfoShow(unit);
			break;
		}
	}
}
