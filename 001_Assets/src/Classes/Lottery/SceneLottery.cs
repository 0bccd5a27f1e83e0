/*
 * Runs the treasury chamber on server data. Enter loads the top menu and the lottery items before
 * entering. OpenChest asks the server to open a chest, then plays the chest animation followed by
 * the loot popup. Key exchanges change the cached key counts and send the change as a profile
 * update. Data holds the last lottery answer, and UserKey, which OpenChest and Exchange use, needs
 * Enter to have stored it.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;
using Saga.Common;

// The treasury: a chest opens with a key of its kind (bronze, silver, gold, diamond); lower keys trade up.
public class SceneLottery : Chamber {

	/// <summary>
	/// Inspector-set display data for one chest, paired by index with itemsUI.
	/// </summary>
	[System.Serializable]
	public class Chest {
		public string icon;
		public string title;
		public string[] desc;
		public int price;
		public MiscItemKeyType type;
		public bool btBuyVisible;
		public int minLvl;
	}

	public static SceneLottery self;

	public Chest[] chests;
	public LotteryItemUI[] itemsUI;
	public TextMeshPro lb_no_keys_title;
	public TextMeshPro lb_no_keys_desc;
	public TextMeshPro lb_exchange;
	/// <summary>
	/// How many keys of one kind trade for one of the next kind; also the number shown in the
	/// exchange text.
	/// </summary>
	public int keysPerExchange = 3;

	public LotteryItemsResponse Data { get; private set; }

	/// <summary>
	/// The source key kind chosen by AskExchange, used when the player answers yes.
	/// </summary>
	MiscItemKeyType exchangeFrom;

	public static string KeyIcon(MiscItemKeyType type) {
		// global:: is needed because inside this class the name KeyIcon refers to this method, not
		// the top-level class.
		return global::KeyIcon.IconByMiscItemType(type);
	}

	protected override void Awake() {
		base.Awake();
		self = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		self = null;
	}

	protected override void Enter() {
		AETopMenu.OnLeaveSceneDelegated = null;
		AETopMenu.self.RequestData((voidEmpty finilize) => {
			UnifiedRequest.Instance.AppendRequest(RequestMode.LotteryItems);
			UnifiedRequest.Instance.Send((UnifiedRequest.Output data) => {
				// Data is stored before base.Enter and Refresh run, and finilize is called only
				// after both.
				Data = data.LotteryItems;
				base.Enter();
				Refresh();
				finilize();
			});
		});
	}

	protected override void Exit() {
		LotteryChestAnimHandler.Destroy();
		base.Exit();
	}

	void Refresh() {
		// Stops at the shorter array, so extra chests or UI slots are left untouched.
		for (int i = 0; i < itemsUI.Length && i < chests.Length; i++) itemsUI[i].SetData(chests[i]);
	}

	InventoryItemInfo UserKey(MiscItemKeyType type) {
		// Matches the key item whose misc attribute equals the enum's int value; returns null when
		// the player has no such entry.
		return Data.userKeys.Find(obj => obj.misc.miscItemAttribute == (int)type);
	}

	public void OpenChest(MiscItemKeyType type) {
		UnifiedRequest.Instance.AppendRequest(RequestMode.LotteryOpenChest);
		UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
		UnifiedRequest.Instance.AppendInputField(InputParam.ChestKeyType, (int)type);
		UnifiedRequest.Instance.Send((UnifiedRequest.Output data) => {
			// The local count drops only after the server answers, and the player must hold an
			// entry for this key type.
			UserKey(type).itemCount--;
			Refresh();
			// The loot popup, given the answer's items, is set to open when the chest animation is
			// dismissed.
			LotteryChestAnimHandler.Instance.del_OnDismissAnim = () => LotteryPopupLoot.self.Show(data.LotteryLootItems.items, type);
			LotteryChestAnimHandler.Instance.Show(type);
		});
	}

	public void ButtonClick(LotteryButton.Action action) {
		switch (action) {
		case LotteryButton.Action.NoKeysDismiss:
			AEPopup.GetPopUpByID("lottery_no_keys").Hide();
			break;
		// Each exchange button names the kind given up; the kind received is the next one.
		case LotteryButton.Action.Key_BronzeToSilver:
			AskExchange(MiscItemKeyType.Bronze);
			break;
		case LotteryButton.Action.Key_SilverToGold:
			AskExchange(MiscItemKeyType.Silver);
			break;
		case LotteryButton.Action.key_GoldToCristal:
			AskExchange(MiscItemKeyType.Gold);
			break;
		case LotteryButton.Action.ExchangeKey_NO:
			AEPopup.GetPopUpByID("lottery_exchange").Hide();
			break;
		case LotteryButton.Action.ExchangeKey_YES:
			AEPopup.GetPopUpByID("lottery_exchange").Hide();
			Exchange();
			break;
		}
	}

	void AskExchange(MiscItemKeyType from) {
		// Remembered here because the YES button reaches Exchange without knowing the kind.
		exchangeFrom = from;
		lb_exchange.text = Utils.ReplaceStrings(LocalLang.findTextWithStringId("pop_ltr_exchange_desc"), keysPerExchange.ToString());
		AEPopup.GetPopUpByID("lottery_exchange").Show();
	}

	// keysPerExchange keys of one kind for one of the next kind, saved with the player's profile
	void Exchange() {
		// Example: with keysPerExchange 3 and 7 bronze keys, bronze becomes 4 and silver rises by
		// 1. With only 2 keys the no-keys popup shows and nothing changes.
		InventoryItemInfo from = UserKey(exchangeFrom);
		// The next kind is the enum value plus one; both kinds need an entry in the player's keys.
		InventoryItemInfo to = UserKey(exchangeFrom + 1);
		if (from.itemCount < keysPerExchange) {
			AEPopup.GetPopUpByID("lottery_no_keys").Show();
			return;
		}
		// Local counts change before the request is sent; the answer only triggers a Refresh.
		from.itemCount -= keysPerExchange;
		to.itemCount++;
		// Indexed by the enum's int value, so this order must match MiscItemKeyType from Bronze
		// upward.
		InputParam[] param = { InputParam.AddKeyBronze, InputParam.AddKeySilver, InputParam.AddKeyGold, InputParam.AddKeyDiamond };
		UnifiedRequest.Instance.AppendRequest(RequestMode.UpdatePlayerProfile);
		UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
		UnifiedRequest.Instance.AppendInputField(param[(int)exchangeFrom], -keysPerExchange);
		UnifiedRequest.Instance.AppendInputField(param[(int)exchangeFrom + 1], 1);
		UnifiedRequest.Instance.Send((UnifiedRequest.Output data) => Refresh());
	}
}
