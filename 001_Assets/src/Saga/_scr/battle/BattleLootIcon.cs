/*
 * Chooses a wrapper sprite for a reward item from its type and rarity and shows it on
 * spriteRenderer, looking the sprite up in the SpriteManager on the same object.
 */
using UnityEngine;
using Saga.Database.Entities;
using Saga.Common;

public class BattleLootIcon : MonoBehaviour {
    public SpriteRenderer spriteRenderer;

    void Start() {
        
    }

    void Update() {
    }

    public void setItem(InventoryItemInfo item) {
        var sm = GetComponent<SpriteManager>();
        int rarity = ((int)item.rarity);
        // Used when the item type matches none of the cases below.
        var spriteName = "misc.wrapper.png"; 

        switch (item.itemType) {
            case RewardItemType.EQUIPMENT:
                spriteName = "equipment_wrapper_rarity" + rarity + ".png";
                break;
            case RewardItemType.CONSUMABLE:
                // Consumable rarities 1 and 3 are shown with the wrappers for 2 and 4.
                if(rarity == 1) rarity = 2;
                if(rarity == 3) rarity = 4;
                spriteName = "consumable_wrapper_rarity" + rarity + ".png";
                break;
            case RewardItemType.GAME_CURRENCY:
                // Coin wrappers depend on the amount, not the rarity: the count is divided by 10
                // and clamped to 0–4, then 1 is shown as 2 and 4 as 3. Example: 25 coins give 2;
                // 45 give 4, which becomes 3.
                rarity = Mathf.Clamp(item.itemCount / 10, 0, 4);
                if (rarity == 1) rarity = 2;
                if (rarity == 4) rarity = 3;
                spriteName = "coins_wrapper_rarity" + rarity + ".png";
                break;
            case RewardItemType.SET:
                    spriteName = "collection_wrapper.png";
                break;
        }
        spriteRenderer.sprite = sm.findSpriteByName(spriteName);
    }
}
