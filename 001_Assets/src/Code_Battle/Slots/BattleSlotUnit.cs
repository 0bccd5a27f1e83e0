/*
 * Extends the base slot with the player's unit display: each visual hook forwards to the
 * SlotHelper, guarded so a slot without a helper still works. A drag picks the nearest allowed
 * party place in the dragged direction. The controller then swaps the two units, and each unit's
 * transform is moved under the other's parent so it sits at its new place.
 */
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;

// The slot of one of the player's units; its SlotHelper shows health, cooldown, charge, effects and messages.
// Dragged (its DragHelper) towards another place of the party, the unit trades places with the unit there.
public class BattleSlotUnit : BattleSlotBase, IDragDirectionHandler
{
    public SlotHelper helper;
    // the slots this unit may be dragged to
    public Slots allowedMoveSlots = Slots.All;

    public UnitInfo Unit
    {
        get { return Entity; }
        set { Entity = value; }
    }

    public void enableSlotMovement(Slots slot)
    {
        allowedMoveSlots = slot;
    }

    public void resetSlotMovement()
    {
        allowedMoveSlots = Slots.All;
    }

    // trades places (and parents) with the unit at the slot
    public void swapWithSlot(Slots slot)
    {
        // Places outside the mask and the unit's own place are ignored.
        if ((allowedMoveSlots & slot) == 0 || slot == Slot) return;
        BattleController controller = BattleController.Instance;
        BattleSlotBase other = controller.GetUnit(Relation, slot);
        Transform myParent = transform.parent;
        int index = controller.slotToIndex(slot);
        // With no unit at the target place, the new parent is the friendly slot at that index, or
        // the current parent if the index is out of range.
        Transform otherParent = other != null ? other.transform.parent
            : (index >= 0 && index < controller.friendlyUnitsSlots.Length ? controller.friendlyUnitsSlots[index].transform : myParent);
        controller.SwapUnits(this, other, slot);
        // SetParent with false keeps the local offset, so each unit moves along with its new
        // parent.
        transform.SetParent(otherParent, false);
        if (other != null) other.transform.SetParent(myParent, false);
    }

    public void OnDraggedInDirection(DragDirection direction)
    {
        if (!getInput()) return;
        // The start and end of a drag are reported even when no place lies in that direction.
        BattleHandler.Instance.callUnitDraggingStarted(this);
        Slots to = slotInDirection(direction);
        if (to != Slots.None) swapWithSlot(to);
        BattleHandler.Instance.callUnitDraggingEnded(this);
    }

    // the way of each DragDirection, in its order
    static readonly Vector2[] ways = { Vector2.zero, new Vector2(0, 1), new Vector2(0, -1), new Vector2(-1, 0), new Vector2(1, 0),
        new Vector2(-1, 1), new Vector2(1, 1), new Vector2(-1, -1), new Vector2(1, -1) };

    // the place the unit may move to that lies most nearly in the direction (within 45 degrees), the nearest of equals
    Slots slotInDirection(DragDirection direction)
    {
        BattleController controller = BattleController.Instance;
        Vector2 here = BattleController.getPositionForUnitAndSlot(this, Slot);
        Slots best = Slots.None;
        // 0.7 is about the cosine of 45 degrees; a place straight along the drag gives 1, and a
        // diagonal one gives about 0.71.
        float bestCos = 0.7f, bestDistance = 0;
        for (int i = 0; i < controller.friendlyUnitsSlots.Length; i++)
        {
            Slots slot = controller.listSlots[i];
            if (slot == Slot || (allowedMoveSlots & slot) == 0) continue;
            Vector2 way = (Vector2)BattleController.getPositionForUnitAndSlot(this, slot) - here;
            // Rounded to two decimals so nearly equal angles tie, and the nearer place wins the
            // tie.
            float cos = Mathf.Round(Vector2.Dot(way.normalized, ways[(int)direction].normalized) * 100) / 100;
            if (cos > bestCos || (cos == bestCos && best != Slots.None && way.magnitude < bestDistance))
            {
                best = slot;
                bestCos = cos;
                bestDistance = way.magnitude;
            }
        }
        return best;
    }

    public override void setActualLife(float value)
    {
        base.setActualLife(value);
        if (helper)
        {
            helper.setTotalHealth(TotalHealth);
            // Total health always updates; the health bar only while the unit is alive.
            if (Alive) helper.setHealth(value);
        }
    }

    public override void setActualCooldown(int value)
    {
        if (helper) helper.setCooldown(value);
    }

    public override void setSelected()
    {
        base.setSelected();
        if (helper) helper.setSelected(BattleController.Instance.unitSelected);
    }

    public override void setDeselected()
    {
        base.setDeselected();
        if (helper) helper.setDeselected();
    }

    public override void setEmpty()
    {
        base.setEmpty();
        if (helper) helper.setEmpty();
    }

    public override void setDead()
    {
        base.setDead();
        if (helper) helper.setDead();
    }

    public override void setAlive()
    {
        base.setAlive();
        if (helper) helper.setAlive(Mathf.RoundToInt(ActiveHealth));
    }

    public override void setInput(bool inputActive)
    {
        base.setInput(inputActive);
        if (!helper) return;
        if (inputActive) helper.setInteractable();
        else helper.setNotInteractable();
    }

    public override void addEffect(Effect effect)
    {
        if (helper) helper.addEffect(effect);
    }

    public override void updateSkill()
    {
        // Shows the turns passed out of the rate: a rate of 3 with 1 turn left shows 2 of 3.
        if (helper && SuperSkill != null) helper.updateChargeValues(SuperSkillRate - ChargeCooldown, SuperSkillRate);
    }

    public override void OnDamage(BattleSlotBase caster, Action action, float value, SkillPerformFlag flag)
    {
        // The only visual reaction to damage is a shake, when the helper has a shaker.
        if (helper && helper.shaker) helper.shaker.startShaking();
    }
}
