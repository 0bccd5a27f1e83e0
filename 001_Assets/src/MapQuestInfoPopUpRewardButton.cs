/*
 * Reward icon buttons shared by the quest and dungeon info popups. SetItem stores a slot index and
 * item and draws the icon, count and rarity. A click routes by advOrDungRoot to MapQuestInfoPopUp
 * or MapDungeonInfoPopUp: a negative index hides that popup's reward detail and any other index
 * shows it. A static list of live buttons lets either popup disable every button during its fades.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using ALTEVEL;

public class MapQuestInfoPopUpRewardButton : ALTEVEL.Button {

	public UniversalSprite icon;
	public tk2dSprite rarity;
	public TextMeshPro lb_count;
	public int index = -1;
	/// <summary>
	/// True sends clicks to MapQuestInfoPopUp; false sends them to MapDungeonInfoPopUp.
	/// </summary>
	public bool advOrDungRoot = true;
	InventoryItemInfo ri;
	static List<MapQuestInfoPopUpRewardButton> bts= new List<MapQuestInfoPopUpRewardButton>();
	
	public static void ToogleActiveAll (bool active) {
		foreach(MapQuestInfoPopUpRewardButton b in bts) {
			b.Active = active;
		}
	}
	
	protected override void Awake () {
		base.Awake ();
		bts.Add (this);
	}
	
	protected override void OnDestroy () {
		base.OnDestroy ();
		bts.Remove (this);
	}
	
	protected override void OnClick () {
		base.OnClick ();
		// A negative index means the button was never given a reward slot, so a click closes the
		// detail view.
		if(index < 0) {
			if(advOrDungRoot) {
				MapQuestInfoPopUp.self.HideRewardInfo(true);
			}else {
				MapDungeonInfoPopUp.self.HideRewardInfo(true);
			}
		}else {
			if(advOrDungRoot) {
				MapQuestInfoPopUp.self.ShowRewardInfo(index);
			}else {
				MapDungeonInfoPopUp.self.ShowRewardInfo(index);
			}
		}
	}
	
	public void SetItem (int index, InventoryItemInfo ri) {
		this.index = index;
		this.ri = ri;
		icon.SetSprite(Utils.GetSpriteIconByItemType(ri));
		// Same rule as the detail panel: counts below 2 leave the label empty.
		lb_count.text = ri.itemCount < 2 ? string.Empty : ri.itemCount.ToString();
		Utils.SetRarity (rarity, ri.itemType, ri.rarity);
	}
	
}
