/*
 * Reward-style buttons for collection entries: each keeps its slot index and entry and draws the
 * icon and rarity. A static list of every live button lets the dungeon popup enable or disable
 * them all together. A click with a negative index hides the dungeon popup's collection detail,
 * and any other index shows that entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga.Common;
using ALTEVEL;

public class MapQuestInfoPopUpCollectionButton : ALTEVEL.Button {

	public UniversalSprite icon;
	public tk2dSprite rarity;
	public int index = -1;
	RewardInfo ri;
	/// <summary>
	/// Filled in Awake and emptied in OnDestroy, so ToogleActiveAll reaches only live buttons.
	/// </summary>
	static List<MapQuestInfoPopUpCollectionButton> bts= new List<MapQuestInfoPopUpCollectionButton>();

	public static void ToogleActiveAll (bool active) {
		foreach(MapQuestInfoPopUpCollectionButton b in bts) {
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
		// An index of -1, the default until SetItem runs, means the button closes the detail view.
		if(index < 0) {
			MapDungeonInfoPopUp.self.HideCollectionInfo(true);
		}else {
			MapDungeonInfoPopUp.self.ShowCollectionInfo(index);
		}
	}

	public void SetItem (int index, RewardInfo ri) {
		this.index = index;
		this.ri = ri;
		SpriteSplit sp = Utils.GetSpriteIconByItemType(ri.icon, ri.type);
		// Entries whose icon can't be resolved fall back to a fixed default sprite.
		if(sp.rgb == null) {
			icon.SetSprite("a107");
		}else
			icon.SetSprite(sp);
		// Rarity is always drawn as for a plain item, whatever the entry's type.
		Utils.SetRarity (rarity, RewardItemType.Item, ri.rarity);
	}

}
