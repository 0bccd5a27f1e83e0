/*
 * Fills one chest row of the lottery list from a SceneLottery.Chest and handles that row's button
 * presses. SetData sets text and icons, stacks the description lines, and chooses between the buy
 * and open buttons from the user's key count. ButtonClick, called by LotteryItemUIButton, opens
 * the key purchase popup, opens the chest through SceneLottery, or shows a no-keys message.
 */
using UnityEngine;
using TMPro;

public class LotteryItemUI : MonoBehaviour {

	public tk2dBaseSprite icon;
	public TextMeshPro lb_title;
	public TextMeshPro[] lb_desc;
	public tk2dSprite icon_key;
	public TextMeshPro bt_txt_count;
	public ALTEVEL.Button bt_apply;
	public ALTEVEL.Button bt_buy;
	public GameObject bts;
	public TextMeshPro lb_lvl_req;

	/// <summary>
	/// Chest from the last SetData; ButtonClick reads its type, so SetData must run before any
	/// press.
	/// </summary>
	SceneLottery.Chest item;

	public void SetData(SceneLottery.Chest item) {
		this.item = item;
		icon.SetSprite (item.icon);
		lb_title.text = LocalLang.findTextWithStringId(item.title);

		// Labels beyond item.desc are hidden. Each shown line after the first sits below the
		// previous one by that label's full height plus 0.1, and ForceMeshUpdate makes the bounds
		// match the new text. Example: a previous label at y 0 with extents.y 0.3 puts the next at
		// y -0.7.
		for(int i=0; i<lb_desc.Length; i++) {
			if(i<item.desc.Length) {
				lb_desc[i].gameObject.SetActive (true);
				lb_desc[i].text = LocalLang.findTextWithStringId(item.desc[i]);
				lb_desc[i].ForceMeshUpdate ();
				if(i>0) {
					Vector3 pos = lb_desc[i-1].transform.localPosition;
					pos.y -= ALTEVEL.Utils.GetGameObjectBounds(lb_desc[i-1].transform).extents.y * 2 + 0.1f;
					lb_desc[i].transform.localPosition = pos;
				}
			} else {
				lb_desc[i].gameObject.SetActive (false);
			}
		}
		bt_txt_count.text = "x"+item.price;
		icon_key.SetSprite (SceneLottery.KeyIcon(item.type));
		// When buying is allowed, buy shows only if no keys of this type are held, and open shows
		// otherwise. When buying is not allowed, open always shows.
		if (item.btBuyVisible) {
			int keysInInventory = SceneLottery.self.Data.userKeys.Find(obj => obj.misc.miscItemAttribute == (int)item.type).itemCount;
			bt_buy.gameObject.SetActive (keysInInventory == 0);
			bt_apply.gameObject.SetActive (keysInInventory != 0);
		} else {
			bt_buy.gameObject.SetActive (false);
			bt_apply.gameObject.SetActive (true);
		}

		// Debug builds always show the buttons and hide the level notice. Other builds show the
		// buttons only when the highest unit level is at least minLvl.
		bts.SetActive (Debug.isDebugBuild ? true : AETopMenu.self.Info.highestUnitLevel >= item.minLvl);
		lb_lvl_req.gameObject.SetActive (Debug.isDebugBuild ? false : AETopMenu.self.Info.highestUnitLevel < item.minLvl);
		lb_lvl_req.text =  ALTEVEL.Utils.ReplaceStrings(LocalLang.findTextWithStringId("lbr_lb_lvl_block"), item.minLvl.ToString());
	}

	public void ButtonClick(LotteryItemUIButton.Action action) {
		switch(action) {
			case LotteryItemUIButton.Action.BuyMore:
				BuyPremiumPopUp.Instance.Show (BuyPremiumPopUp.Mode.Keys);
				break;
			case LotteryItemUIButton.Action.OpenChest: {
				var keysInInventory = SceneLottery.self.Data.userKeys.Find(obj => obj.misc.miscItemAttribute == (int)item.type).itemCount;
				// With keys, SceneLottery opens the chest. Without keys, diamond goes to the
				// no-funds screen, and other tiers fill the no-keys popup with tier-specific text.
				if (keysInInventory > 0) {
					SceneLottery.self.OpenChest(item.type);
				} else {
					if (item.type == Saga.Common.MiscItemKeyType.Diamond) {
						AENoFunds.self.Show (AENoFunds.Mode.Keys);
					} else {
						SceneLottery.self.lb_no_keys_title.text = LocalLang.findTextWithStringId("pop_ltr_no_keys_title1");
						switch(item.type) {
							case Saga.Common.MiscItemKeyType.Bronze: SceneLottery.self.lb_no_keys_desc.text = LocalLang.findTextWithStringId("pop_ltr_no_keys_desc1"); break;
							case Saga.Common.MiscItemKeyType.Silver: SceneLottery.self.lb_no_keys_desc.text = LocalLang.findTextWithStringId("pop_ltr_no_keys_desc2"); break;
							case Saga.Common.MiscItemKeyType.Gold: SceneLottery.self.lb_no_keys_desc.text = LocalLang.findTextWithStringId("pop_ltr_no_keys_desc3"); break;
						}
						AEPopup.GetPopUpByID("lottery_no_keys").Show();
					}
				}
				break;
			}
		}
	}
}
