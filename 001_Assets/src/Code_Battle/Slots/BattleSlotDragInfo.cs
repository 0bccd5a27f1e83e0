/*
 * Tracks the battle slot highlighted during a drag, saving that slot's state and action before
 * marking it Selected and putting them back when the highlight moves on. Passing null, as
 * clearHighlitedSlot does, also records the old slot in lastHighlightedSlot, and didSlotChanged
 * tells callers whether the latest call switched slots.
 */
using System;

public class BattleSlotDragInfo
{
    public BattleSlotBase highlightedSlot;
    public BattleSlotStates highlightedSlotState;
    public ActionDescriptor highlightedSlotAction;
    public bool didSlotChanged;
    public BattleSlotBase lastHighlightedSlot;
    public bool stateWasReSet;

    public BattleSlotDragInfo()
    {
    }

    public void setHighlitedSlot(BattleSlotBase slot)
    {
        didSlotChanged = highlightedSlot != slot;

        if (didSlotChanged)
        {
            if (highlightedSlot != null)
            {
                // This must run before the saved fields are overwritten below, or the old slot
                // would keep its Selected look.
                highlightedSlot.setState(highlightedSlotState, highlightedSlotAction);
            }

            if (null == slot && highlightedSlot != null)
            {
                lastHighlightedSlot = highlightedSlot;
            }

            highlightedSlot = slot;

            if (highlightedSlot != null)
            {
                highlightedSlotState = highlightedSlot.State;
                highlightedSlotAction = highlightedSlot.Action;
                highlightedSlot.setState(BattleSlotStates.Selected);
            }
        }
    }

    public void clearHighlitedSlot()
    {
        setHighlitedSlot(null);
    }
}
