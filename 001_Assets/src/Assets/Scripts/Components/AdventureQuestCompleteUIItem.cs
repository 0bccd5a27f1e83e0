/*
 * Shows reward items on the quest-complete popup: each item registers itself in a shared static
 * list, SetItem fills icon, rarity and count, and, for the instance marked isFull, a title and
 * stacked description labels. Clicking a list item shows the popup's full-size item with that
 * reward and hides the scroll view. Clicking the full item reverses this. For equipment, the
 * experience labels are also hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;

public class AdventureQuestCompleteUIItem : ALTEVEL.Button
{
	/// <summary>
	/// Every live instance, list items and the full item alike, is added in Awake and removed in
	/// OnDestroy, so this list tracks what is currently in the scene.
	/// </summary>
	private static List<AdventureQuestCompleteUIItem> items = new List<AdventureQuestCompleteUIItem>();
	
	/// <summary>
	/// Linear search that returns the first registered item with a matching index, or null when
	/// none matches.
	/// </summary>
	public static AdventureQuestCompleteUIItem FindByIndex(int index)
	{
		for(int i=0; i < items.Count; ++i)
		{
			if(items[i].index == index) { return items[i];}
		}
		
		return null;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		items.Add (this);
	}
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		items.Remove (this);
	}
	
	protected override void OnClick()
	{
		base.OnClick ();
		
		// The full item closes itself, bringing back the scroll view and both experience label
		// groups.
		if(isFull)
		{
			AdventureQuestCompletePopUp.self.scrollView.gameObject.SetActive(true);
			AdventureQuestCompletePopUp.self.fullItem.gameObject.SetActive(false);
			AdventureQuestCompletePopUp.self.lb_exp_earn.transform.parent.gameObject.SetActive(true);
			AdventureQuestCompletePopUp.self.lb_exp_to_next_lvl.transform.parent.gameObject.SetActive(true);
			return;
		}
		AdventureQuestCompletePopUp.self.scrollView.gameObject.SetActive(false);
		AdventureQuestCompletePopUp.self.fullItem.gameObject.SetActive(true);
		// The full copy is given index -1, so FindByIndex(-1) would return it rather than a list
		// item.
		AdventureQuestCompletePopUp.self.fullItem.SetItem(item, -1);
		// Equipment descriptions need the room, so the experience rows are hidden; other item
		// types leave those rows as they were.
		if(item.itemType == Saga.Common.RewardItemType.Equipment)
		{
			AdventureQuestCompletePopUp.self.lb_exp_earn.transform.parent.gameObject.SetActive(false);
			AdventureQuestCompletePopUp.self.lb_exp_to_next_lvl.transform.parent.gameObject.SetActive(false);
		}
	}
	
	public SpriteRenderer icon;
	public tk2dBaseSprite rarity;
	public TMPro.TextMeshPro lb_title;
	public TMPro.TextMeshPro[] lb_descs;
	public TMPro.TextMeshPro lb_count;
	public bool isFull = false;
	
	private InventoryItemInfo item;
	private int index;
		
	public void SetItem(InventoryItemInfo item, int index)
	{
		this.item = item;
		this.index = index;
		
		Utils.SetSplitSprite(icon, Utils.GetSpriteIconByItemType(item));
		Utils.SetRarity(rarity, item.itemType, item.rarity);
		
		// A quantity of 1 or 0 shows no number: a count of 5 reads "5", while 1 leaves the label
		// empty.
		int count = (item.itemType == Saga.Common.RewardItemType.Currency)? item.currency.count : item.itemCount;
		
		lb_count.text = (count < 2)? string.Empty : count.ToString();
		
		
		if(isFull)
		{
			lb_title.text = Utils.GetItemTitle(item.name);
			
			// Non-equipment items get one localized description line, and equipment gets the lines
			// built by Utils.GetEquipmentDesc.
			string[] descs = (item.itemType != Saga.Common.RewardItemType.Equipment)
							? new string[1] {LocalLang.findTextWithStringId( item.description )}
							: Utils.GetEquipmentDesc (item);
		
			for(int i=0; i < lb_descs.Length; ++i)
			{
				if(i < descs.Length)
				{
					lb_descs[i].gameObject.SetActive(true);
					lb_descs[i].text = descs[i];
					
					// Each label after the first is stacked under the previous one with a 0.1 gap.
					// For example, a previous label at y 0 with extents.y 0.3 puts this one at 0 -
					// 0.6 - 0.1 = -0.7.
					if(i > 0)	
					{
						Vector3 pos = lb_descs[i].transform.localPosition;
						pos.y = lb_descs[i-1].transform.localPosition.y - Utils.GetGameObjectBounds(lb_descs[i-1].transform).extents.y*2 - 0.1f;
						
						lb_descs[i].transform.localPosition = pos;
					}
					
					// Rebuilds the text mesh now, so the bounds measured for the next label
					// reflect this label's new text.
					lb_descs[i].ForceMeshUpdate();
				}
				else
				{
					// Labels beyond the available description lines are hidden instead of cleared.
					lb_descs[i].gameObject.SetActive(false);
				}
			}
			
			
		}
	}
}
