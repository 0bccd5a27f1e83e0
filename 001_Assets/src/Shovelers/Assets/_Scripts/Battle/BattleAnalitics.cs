/*
 * Forwards battle events from BattleHandler to GoogleAnaliticsComponent as analytics events. Start
 * subscribes six handlers, which turn their event into a category, action, label and numeric
 * value, using 0 where no amount applies. Some handlers log only under conditions.
 */
using UnityEngine;

public class BattleAnalitics : MonoBehaviour {

	// Use this for initialization
	void Start () {
		BattleHandler.Instance.OnItemUsed += Instance_OnItemUsed;
		BattleHandler.Instance.OnTurnSkipped += Instance_OnTurnSkipped;
		BattleHandler.Instance.OnAutoFightActivated += Instance_OnAutoFightActivated;
		BattleHandler.Instance.OnSkillUncharged += Instance_OnSkillUncharged;
		BattleHandler.Instance.OnCoinsSpent += Instance_OnCoinsSpent;
		BattleHandler.Instance.OnLootDropped += Instance_OnLootDropped;
	}

	void Instance_OnSkillUncharged (BattleSlotBase unit, SkillInfo skill, bool performed) {
		// Only the player's own units are logged, and the label records whether the super skill
		// was performed or missed.
		if( unit.Relation == Saga.Common.Relation.Self ) {
			GoogleAnaliticsComponent.Instance.LogEvent( "battle", "superskill", performed? "superskill_used" : "superskill_missed", 0);
		}
	}
	void Instance_OnLootDropped (BattleSlotBase slot, InventoryItemInfo reward, int index) {
		// Currency drops are logged only for gems, valued as per-unit count times item count, so 5
		// gems times 2 items logs 10. Other currencies log nothing, and non-currency drops log the
		// item count.
		if( reward.itemType == Saga.Common.RewardItemType.Currency ) {
			if( reward.currency != null && reward.currency.currencyType == Saga.Common.CurrencyType.Gems ) {
				GoogleAnaliticsComponent.Instance.LogEvent( "drop", "battle", reward.itemID, reward.currency.count * reward.itemCount );
			}
		} else {
			GoogleAnaliticsComponent.Instance.LogEvent( "drop", "battle", reward.itemID, reward.itemCount );
		}
	}
	
	void Instance_OnCoinsSpent (int count) {
		GoogleAnaliticsComponent.Instance.LogEvent( "currency_gems", "spent", "service_team_ressurect", count );
		
	}

	void Instance_OnAutoFightActivated () {
		GoogleAnaliticsComponent.Instance.LogEvent( "battle", "auto_fight", string.Empty, 0 );
	}

	/// <summary>
	/// The turn argument is not used, so every skip logs the same event.
	/// </summary>
	void Instance_OnTurnSkipped (Saga.Common.Relation turn) {
		GoogleAnaliticsComponent.Instance.LogEvent( "battle", "skip_turn", string.Empty, 0 );
	}

	void Instance_OnItemUsed (InventoryItemInfo item, BattleSlotBase target) {
		GoogleAnaliticsComponent.Instance.LogEvent( "consumable_use", "battle", item.itemID, 0 );
	}
}
