/*
 * Fills SceneLottery with one chest description and one LotteryItemUI per key kind, adds the three
 * key exchange buttons and the no-keys, exchange and loot popups, and registers the chest
 * animation prefab. The four kinds sit in one array whose index drives everything per chest: the
 * key type cast, the title and description keys, the level requirement and the child names. The
 * open and buy buttons both point back at their chest's LotteryItemUI, which in turn holds them as
 * bt_apply and bt_buy.
 */
using UnityEngine;
using TMPro;
using Saga.Common;

// The Lottery chamber (the treasury): one chest per key kind with its open and buy buttons, the key
// exchange buttons, the no-keys, exchange and loot popups; the chest animation is the LotteryChestAnims prefab.
public static partial class SceneBuilder
{
	static partial void BuildChamber_Lottery(GameObject chamber)
	{
		SceneLottery lottery = chamber.GetComponent<SceneLottery>();
		// This order is the order of MiscItemKeyType, because index i is cast to that enum in the
		// chest description; bronze must stay first and diamond last.
		string[] kinds = { "bronze", "silver", "gold", "diamond" };
		lottery.chests = new SceneLottery.Chest[kinds.Length];
		lottery.itemsUI = new LotteryItemUI[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			// For i = 2 (gold): icon chest_gold, title key ltr_chest_title3, description key
			// ltr_chest_desc3, key type (MiscItemKeyType)2 and minLvl 10. Only diamond (i = 3) has
			// its buy button visible, and every chest has a price of 1.
			lottery.chests[i] = new SceneLottery.Chest { icon = "chest_" + kinds[i], title = "ltr_chest_title" + (i + 1), desc = new[] { "ltr_chest_desc" + (i + 1) },
				price = 1, type = (MiscItemKeyType)i, btBuyVisible = i == 3, minLvl = i * 5 };
			GameObject c = Child(chamber, "chest_" + kinds[i]);
			LotteryItemUI ui = lottery.itemsUI[i] = c.AddComponent<LotteryItemUI>();
			ui.icon = Child<tk2dSprite>(c, "icon");
			ui.lb_title = Child<TextMeshPro>(c, "lb_title");
			ui.lb_desc = new[] { Child<TextMeshPro>(c, "lb_desc") };
			ui.bts = Child(c, "bts");
			ui.icon_key = Child<tk2dSprite>(ui.bts, "icon_key");
			ui.bt_txt_count = Child<TextMeshPro>(ui.bts, "bt_txt_count");
			LotteryItemUIButton open = ChBt<LotteryItemUIButton>(ui.bts, "bt_open_" + kinds[i]);
			LotteryItemUIButton buy = ChBt<LotteryItemUIButton>(ui.bts, "bt_buy_" + kinds[i]);
			// Both buttons share the chest's UI. Only buy gets an action set here, so open keeps
			// the default Action value.
			open.itemUI = buy.itemUI = ui;
			buy.action = LotteryItemUIButton.Action.BuyMore;
			ui.bt_apply = open;
			ui.bt_buy = buy;
			ui.lb_lvl_req = Child<TextMeshPro>(c, "lb_lvl_req");
		}
		ChBt<LotteryButton>(chamber, "bt_bronze_to_silver").action = LotteryButton.Action.Key_BronzeToSilver;
		ChBt<LotteryButton>(chamber, "bt_silver_to_gold").action = LotteryButton.Action.Key_SilverToGold;
		ChBt<LotteryButton>(chamber, "bt_gold_to_diamond").action = LotteryButton.Action.key_GoldToCristal;

		GameObject noKeys = Popup(chamber, "lottery_no_keys");
		lottery.lb_no_keys_title = Child<TextMeshPro>(noKeys, "lb_no_keys_title");
		lottery.lb_no_keys_desc = Child<TextMeshPro>(noKeys, "lb_no_keys_desc");
		ChBt<LotteryButton>(noKeys, "bt_no_keys_ok").action = LotteryButton.Action.NoKeysDismiss;

		GameObject exchange = Popup(chamber, "lottery_exchange");
		lottery.lb_exchange = Child<TextMeshPro>(exchange, "lb_exchange");
		ChBt<LotteryButton>(exchange, "bt_exchange_yes").action = LotteryButton.Action.ExchangeKey_YES;
		ChBt<LotteryButton>(exchange, "bt_exchange_no").action = LotteryButton.Action.ExchangeKey_NO;

		GameObject loot = Popup(chamber, "lottery_loot");
		LotteryPopupLoot lp = loot.AddComponent<LotteryPopupLoot>();
		lp.top_anim = Child(loot, "top_anim").transform;
		lp.anim_bronze_sample = Child<SkeletonAnimation>(loot, "anim_bronze");
		lp.anim_silver_sample = Child<SkeletonAnimation>(loot, "anim_silver");
		lp.anim_gold_sample = Child<SkeletonAnimation>(loot, "anim_gold");
		lp.anim_diamond_sample = Child<SkeletonAnimation>(loot, "anim_diamond");
		// The loot list goes through the five-argument Scroll with 4 and 1. Its rowSample is the
		// loot_item child that is filled in below.
		lp.scroll = Scroll(loot, "scroll", null, 4, 1);
		lp.scroll.rowSample = Child(lp.scroll.gameObject, "loot_item");
		LotteryPopupLootItemUI row = lp.scroll.rowSample.AddComponent<LotteryPopupLootItemUI>();
		row.icon = IconRenderer(row.gameObject, "icon");
		row.lb_title = Child<TextMeshPro>(row.gameObject, "lb_title");
		row.lb_item_lvl = Child<TextMeshPro>(row.gameObject, "lb_item_lvl");
		row.lb_count = Child<TextMeshPro>(row.gameObject, "lb_count");
		row.lb_desc = Child<TextMeshPro>(row.gameObject, "lb_desc");
		row.rarity = Child<tk2dSprite>(row.gameObject, "rarity");
		ChBt<LotteryPopupLootButton>(loot, "bt_loot_ok");
	}

	// The chest opening animation over every chamber (LotteryChestAnimHandler.Instance loads it): a tap opens the chest.
	static void Register_LotteryChestAnims()
	{
		var go = Prefab("LotteryChestAnims");
		// The collider and tk2dUIItem go on the prefab root itself, so the whole prefab is the tap
		// target rather than one of its children.
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<tk2dUIItem>();
		LotteryChestAnimHandler anims = go.AddComponent<LotteryChestAnimHandler>();
		anims.background = Child(go, "background");
		anims.anim_root = Child(go, "anim_root").transform;
		anims.lb_tap = Child<TextMeshPro>(go, "lb_tap");
		// One sample SkeletonAnimation per chest kind, in the same bronze-to-diamond order as the
		// chamber's chests.
		anims.anim_sample_bronze = Child<SkeletonAnimation>(go, "chest_bronze");
		anims.anim_sample_silver = Child<SkeletonAnimation>(go, "chest_silver");
		anims.anim_sample_gold = Child<SkeletonAnimation>(go, "chest_gold");
		anims.anim_sample_diamond = Child<SkeletonAnimation>(go, "chest_diamond");
	}
}
