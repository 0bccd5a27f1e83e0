/*
 * Shows one loot indicator during battle. Both indicators start hidden, and each loot drop
 * re-totals everything gained so far in the current battle. The chest indicator wins over coins,
 * so coins appear only when no non-currency item was gained.
 */
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;

public class BattleLoot : MonoBehaviour
{
    public BattleChest chest;
    public BattleCoins coins;

    void Start()
    {
        chest.gameObject.SetActive(false);
        coins.gameObject.SetActive(false);

        // Removing before adding leaves a single subscription even if the handler already holds
        // this one.
        BattleHandler.Instance.OnLootDropped -= Instance_OnLootDropped;
        BattleHandler.Instance.OnLootDropped += Instance_OnLootDropped;
    }

    void OnDestroy()
    {
        if(BattleHandler.Instance)
            BattleHandler.Instance.OnLootDropped -= Instance_OnLootDropped;
    }

    void Instance_OnLootDropped (BattleSlotBase slot, InventoryItemInfo reward, int index) {
        if(BattleController.Instance && BattleController.Instance.battle != null)
        {
            int chests = 0;
            int coins = 0;
            // Every non-currency item counts as a chest. Coin currency adds count times stack
            // size, e.g. count 50 with itemCount 2 adds 100.
            foreach(InventoryItemInfo currItem in BattleController.Instance.battle.ItemsGained)
            {
                if(currItem.itemType == RewardItemType.Currency)
                {
                    if(currItem.currency.currencyType == CurrencyType.Coins)
                        coins += currItem.currency.count * currItem.itemCount;
                }
                else
                    chests += currItem.itemCount;
            }

            if(chests > 0)
            {
                this.chest.gameObject.SetActive(true);
                // A total of one leaves the label empty, so only the icon shows.
                if(chests > 1)
                    this.chest.textCount.text = chests.ToString();
                else
                    this.chest.textCount.text = string.Empty;
            }
            else if(coins > 0)
            {
                this.coins.gameObject.SetActive(true);
                if(coins > 1)
                    this.coins.textCount.text = coins.ToString();
                else
                    this.coins.textCount.text = string.Empty;
            }
        }
    }
}
