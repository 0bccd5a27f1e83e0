/*
 * Shows a map quest's details in a popup: its title, description, experience range, squad level,
 * NPC art, a difficulty icon and a scrollable list of reward buttons. ShowQuestDesc stores the
 * quest and the server result, fills every label and opens the popup. The rewards scroll view
 * pulls its row count and contents from that stored result through delegates set up in Awake.
 * Clicking a reward button calls ShowRewardInfo, which cross-fades from the list to a detail
 * panel; HideRewardInfo fades back. The static self field is how reward buttons reach the open
 * popup.
 */
using System;
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;
using TMPro;
using ALTEVEL;


public class MapQuestInfoPopUp : MonoBehaviour {

	public tk2dSprite quest_icon;
	public TextMeshPro lb_title;
	public tk2dUIScrollableArea scrollDesc;
	public TextMeshPro lb_desc;
	public TextMeshPro lb_dificulty;
	public TextMeshPro lb_exp;
	public SpriteRenderer npc_bg;
	public SpriteRenderer npc_icon;
	public AEScrollViewHandler scrollViewRewards;
	/// <summary>
	/// Duration in seconds of every cross-fade between the reward list and the detail panel, and of
	/// the delay before buttons are re-enabled.
	/// </summary>
	static float animTime = 0.25f;
	
	/// <summary>
	/// Detail panel for one reward: its title, description lines, count, icon and rarity frame.
	/// </summary>
	public GameObject rii;
	public TextMeshPro rii_title;
	public TextMeshPro[] rii_descs;
	public TextMeshPro rii_count;
	public UniversalSprite rii_icon;
	public tk2dSprite rii_rarity;
	public static MapQuestInfoPopUp self;
	[HideInInspector]
	public EncounterInfo quest;
	/// <summary>
	/// Server data behind the reward list; stays null until ShowQuestDesc runs, so ItemsCount
	/// reports 0 before then.
	/// </summary>
	RequestDungeonPopupInfo.RequestDungeonPopupInfoResult result;
	public AEPopup pop{ get; private set; }
	/// <summary>
	/// NPC anchor position, seeded from the scene layout; only its x is changed per quest.
	/// </summary>
	Vector3 npc_loc_pos;

	void Awake () {
		self = this;
		pop = GetComponent<AEPopup> ();
		pop.OnDidShow += delegate {
			// The scroll length is the description's full height plus a 0.5 margin, so extents.y
			// of 3 gives 6.5. It is measured after showing, once the text has been laid out.
			scrollDesc.ContentLength = Utils.GetGameObjectBounds(lb_desc.transform).extents.y * 2 + 0.5f;
		};
		pop.OnWillShow += delegate {
			// Every opening starts on the reward list, with the detail panel hidden at once and
			// not faded.
			rii.gameObject.SetActive (false);
			HideRewardInfo (false);
		};
		npc_loc_pos = npc_icon.transform.localPosition;
		scrollViewRewards.del_ItemsCount = ItemsCount;
		// Both delegates must be set before ReloadData; with result still null this first reload
		// builds zero rows.
		scrollViewRewards.del_SetItemAtRow = SetItemAtRow;
		scrollViewRewards.ReloadData ();
	}

	void OnDestroy () {
		self = null;
	}

	int ItemsCount () {
		return result == null ? 0 : result.rewards.Count;
	}

	void SetItemAtRow(GameObject obj, int index) {
		obj.GetComponent<MapQuestInfoPopUpRewardButton>().SetItem(index, result.rewards[index] );
	}

	public void ShowQuestDesc (EncounterInfo quest, RequestDungeonPopupInfo.RequestDungeonPopupInfoResult result) {
		this.quest = quest;
		this.result = result;
		// Opening the popup counts as completing this tutorial step, so the tutorial moves on by
		// one.
		if(TutorialManager.Instance.CurrentStep == TutorialStep.State_03_007) {
			TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.MoveNextStep());
		}
		scrollDesc.SetScrollPercentWithoutEvent(0f);
		lb_title.text = LocalLang.findTextWithStringId(quest.Name);
		lb_desc.text = LocalLang.findTextWithStringId(quest.Description);
		// Values are truncated to int. A min of 10 and max of 20 give "10 - 20"; equal values give
		// only "10".
		lb_exp.text = (int)quest.expMin != (int)quest.expMax ? ((int)quest.expMin).ToString() + " - " + ((int)quest.expMax).ToString() : ((int)quest.expMin).ToString();
		lb_dificulty.text = LocalLang.findTextWithStringId("squad_lvl") + " " + result.minLvl;
		npc_bg.sprite = SpriteManager.findManagerByNameOrAdd("thumbnails").findSpriteByName(quest.LocationImage);
		Utils.print("npc localized : " + LocalLang.findTextWithStringId(result.npc) + " npc background : " + quest.LocationImage);
		Sprite spr, mask;
		SpriteManager.findManagerByNameOrAdd("npcs").findSpriteAndMaskByName(result.npc, out spr, out mask);
		Utils.SetSplitSprite( npc_icon, new SpriteSplit(spr, mask));
		if(result.npc != null) {
			// An NPC name containing "left" in any case puts the NPC at x -10.96, and any other
			// name puts it at 10.96; a null name keeps the previous x.
			npc_loc_pos.x = result.npc.ToLower().Contains("left")?-10.96f:10.96f;
		}

		npc_icon.transform.localPosition = Utils.CalcNPCPosition(npc_icon, npc_loc_pos);

		if(quest.Type == Saga.Common.QuestType.Escort) {
			quest_icon.SetSprite("a161");
		}else {
			// A non-escort quest whose difficulty is none of these three keeps whatever icon it
			// had before.
			if(quest.Difficulty == QuestDifficulty.Easy) {
				quest_icon.SetSprite("a158");
			}else if(quest.Difficulty == QuestDifficulty.Normal) {
				quest_icon.SetSprite("a160");
			}else if(quest.Difficulty == QuestDifficulty.Hard) {
				quest_icon.SetSprite("a159");
			}
		}

		// Rebuilds the rows from the new result and resets the scroll to the top before showing.
		scrollViewRewards.ReloadData ();
		scrollViewRewards.SetScrollPosition (0f);
		GetComponent<AEPopup> ().Show ();
	}

	public void ShowRewardInfo (int index) {
		// Buttons stay disabled while the fade runs, so repeated clicks can't start overlapping
		// transitions.
		MapQuestInfoPopUpRewardButton.ToogleActiveAll (false);
		lb_exp.transform.parent.gameObject.SetActive (false);
		InventoryItemInfo item = result.rewards[index];

		rii.gameObject.SetActive (true);
		rii_title.text = LocalLang.findTextWithStringId(item.name);
		// A count below 2 shows nothing, so one item shows no number.
		rii_count.text =  item.itemCount < 2 ? string.Empty : item.itemCount.ToString();
		string[] lbls;
		// Only epic equipment gets multi-line stat text; every other reward gets one localized
		// description line.
		if(item.itemType == RewardItemType.Equipment && item.rarity == Rarity.Epic) {
			lbls = Utils.GetEquipmentDesc(item);
		}else {
			lbls = new string[] { LocalLang.findTextWithStringId(item.description) };
		}
		// Spare label slots are hidden. Each used line after the first sits below the previous
		// one: a previous line at y 0 with extents 0.5 puts this one at -1.1.
		for(int i = 0; i < rii_descs.Length; i++) {
			if(i < lbls.Length) {
				rii_descs[i].gameObject.SetActive(true);
				rii_descs[i].text = lbls[i];

				if(i > 0) {
					Vector3 v = rii_descs[i].transform.localPosition;
					v.y = rii_descs[i-1].transform.localPosition.y - (Utils.GetGameObjectBounds(rii_descs[i-1].transform).extents.y * 2f) - 0.1f;
					rii_descs[i].transform.localPosition = v;
				}
				// Rebuilds the mesh now so the next iteration measures this label's new text and
				// not its old bounds.
				rii_descs [i].ForceMeshUpdate ();
			}else {
				rii_descs[i].gameObject.SetActive(false);
			}
		}

		rii_icon.SetSprite(Utils.GetSpriteIconByItemType(item));
		Utils.SetRarity(rii_rarity, item.itemType, item.rarity);
		Utils.IterateChildren (rii.transform, delegate(Transform t) {
			Utils.Fade (t, true, animTime);
		});
		Utils.IterateChildren (scrollViewRewards.transform, delegate(Transform t) {
			Utils.Fade (t, false, animTime);
		});
		// After the fade the list is switched off and the buttons are re-enabled.
		TweenEngine.Instance.InvokeDelayed(delegate() {
			scrollViewRewards.gameObject.SetActive (false);
			MapQuestInfoPopUpRewardButton.ToogleActiveAll (true);
			return false;
		}, animTime);
	}

	/// <summary>
	/// With animated false every duration is 0, so the panel swap happens at once, as on each
	/// opening.
	/// </summary>
	public void HideRewardInfo (bool animated ) {
		MapQuestInfoPopUpRewardButton.ToogleActiveAll (false);
		lb_exp.transform.parent.gameObject.SetActive (true);
		Utils.IterateChildren(rii.transform, delegate(Transform t) {
			Utils.Fade(t, false, animated ? animTime : 0f);
		});
		TweenEngine.Instance.InvokeDelayed (delegate() {
			rii.gameObject.SetActive (false);
			MapQuestInfoPopUpRewardButton.ToogleActiveAll (true);
			return false;
		}, animated ? animTime : 0 );
		// The list is switched on before it fades in, while the detail panel is only switched off
		// after its fade ends.
		scrollViewRewards.gameObject.SetActive (true);
		Utils.IterateChildren (scrollViewRewards.transform, delegate(Transform t) {
			Utils.Fade (t, true, animated ? animTime : 0);
		});
	}

}
