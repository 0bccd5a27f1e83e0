/*
 * Extends the unit info dialog with six equipment slots and left/right cycling through the
 * player's units. init first runs the base fill, resets every slot, then maps each equipped entry
 * to a slot index. A filled slot shows the matching battle item's icon and rarity. An empty slot
 * shows a placeholder named after its type.
 */
using UnityEngine;
using System;
using Saga.Common;

public class UIPanelUnitInfo : UIPanelMonsterInfo
{

  public UIEquippmentItemHelper[] equippment;
  

  public override void init(BattleSlotBase unit)
  {
    base.init(unit);

    // Reset first, so slots with no entry for this unit do not keep the previous unit's icons.
    for (int i = 0; i < 6; i++) equippment[i].init();

    foreach (var eq in unit.Entity.EquippedItems)
    {

      var eqItem = eq;
      string equippedItemId = eqItem.ItemID.ToString();
      int slotIdx = slot2idx(eqItem.Slot);

      if (slotIdx != -1)
      {

        if (!String.IsNullOrEmpty(equippedItemId))
        {
          equippment[slotIdx].enabled = true;

          Debug.LogWarningFormat("Equippment slot {0} equipped with {1}", eqItem.Slot, equippedItemId);

          // Items are matched by comparing ids as strings within the battle's player items.
          var item = BattleController.Instance.battle.PlayerItems.Find(x => x.Id.ToString() == eqItem.ItemID.ToString());
          if (item != null)
          {

            Sprite eqIcon = null, eqMask = null;
            SpriteManager.findManagerByNameOrAdd("equippment").findSpriteAndMaskByName(item.icon, out eqMask, out eqIcon);

            equippment[slotIdx].init(eqMask, eqIcon, item.rarity);

          }
          else
          {
            Debug.LogErrorFormat("Couldn't find player equippment by id {0}", equippedItemId);
          }

        }
        else //SHOW EMPTY
        {
          equippment[slotIdx].enabled = true;

          Sprite eqIcon = null, eqMask = null;
          // The placeholder sprite name is the lowercase type name, shown with Common rarity.
          SpriteManager.findManagerByNameOrAdd("eq_slots").findSpriteAndMaskByName(slot2spriteName(eq.equippmentType), out eqMask, out eqIcon);
          equippment[slotIdx].init(eqMask, eqIcon, Rarity.Common);
        }

      }
      else
      {
        Debug.LogWarningFormat("Invalid equippment slot {0}", eqItem.Slot);
      }
    }

  }


  public override void OnTabChanged(int tabIndex)
  {
    base.OnTabChanged(tabIndex);


  }

  public void OnPushedLeft() {
    SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "tap_slide");

    var allSlots = BattleController.Instance.AllSlots.WithFraction(Fractions.Player);
    int index = allSlots.IndexOf(selectedUnit);

    // Wraps backwards: with 3 units, index 0 goes to 2; a unit not in the list also goes to the
    // last.
    if (index == -1) {
      index = allSlots.Count - 1;
    } else {

      index--;

      if (index == -1) {

        index = allSlots.Count - 1;

      }

    }

    init(allSlots[index]);
  }

  public void OnPushedRight() {
    SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "tap_slide");

    var allSlots = BattleController.Instance.AllSlots.WithFraction(Fractions.Player);
    int index = allSlots.IndexOf(selectedUnit);

    // Wraps forwards: past the last unit returns to 0, as does a unit not in the list.
    if (index == -1) {
      index = 0;
    } else {

      index++;

      if (index >= allSlots.Count) {

        index = 0;

      }

    }

    init(allSlots[index]);
  }


  /// <summary>
  /// Slots outside these six return -1 and are logged and skipped by init.
  /// </summary>
  private int slot2idx(EquippmentSlot slot)
  {
    switch (slot)
    {
      case EquippmentSlot.Head: return 0; 
      case EquippmentSlot.Armor: return 1; 
      case EquippmentSlot.Gloves: return 2; 
      case EquippmentSlot.Belt: return 3; 
      case EquippmentSlot.Boots: return 4; 
      case EquippmentSlot.Weapon: return 5; 
    }

    return -1;
  }


  private string slot2spriteName(EquippmentType slot)
  {

    return slot.ToString().ToLower();
  }
}
