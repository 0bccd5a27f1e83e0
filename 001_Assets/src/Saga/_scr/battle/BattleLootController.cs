/*
 * While enabled, listens for dropped loot and spawns a pooled loot object near the slot that
 * dropped it, choosing the spawn key from the reward. Every reward is also handed to
 * NewEquipmentManager before spawning, whatever its type.
 */
using UnityEngine;
using Saga.Common;
using Saga.Database.Entities;

public class BattleLootController : SpawnPool {

	void OnEnable () {
        // Subscribes only if the hub exists at the moment this component is enabled.
        if(BattleHandler.Instance)
            BattleHandler.Instance.OnLootDropped += OnLootDropped;
    }
    void OnDisable() {
        if (BattleHandler.Instance)
            BattleHandler.Instance.OnLootDropped -= OnLootDropped;
    }

    void OnLootDropped(BattleSlotBase slot, InventoryItemInfo reward, int index) {
        if (reward != null && slot != null) {
            NewEquipmentManager.Instance.AddEqupimentItems(reward);
            // Currency loot is keyed by its currency type and everything else by its rarity, in
            // both cases the enum name in lower case.
            if (reward.itemType == RewardItemType.GAME_CURRENCY) {
                var currencyType = reward.currency.currencyType.ToString().ToLower();

                spawnLoot(currencyType, slot.center.position);

            } else {
                var rarity = reward.rarity.ToString().ToLower();
                
                spawnLoot(rarity, slot.center.position);
            }
        }
    }

    void spawnLoot(string type, Vector3 position) {
        // Scatters loot inside a unit circle around the slot center; the Vector2 offset has zero
        // z, so the loot keeps the slot's depth.
        var randomOffset = (Vector3)(Random.insideUnitCircle);
        var probablePosition = position + randomOffset;
        var loot = spawn(type, probablePosition);
    }
}
