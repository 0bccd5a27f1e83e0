/*
 * Handles dragging for a tavern cell. A drag that starts on an empty cell is cancelled, and the
 * drag image takes the cell's portrait. On the source side, a drop becomes a squad and roster pair
 * passed to SceneTavern.Swap.
 */
using UnityEngine;

public class TavernUnitUIDnD : AEDragnDropItem
	{
	TavernUnitUI unitUI;
    protected override void Awake()
        {
        base.Awake();
        unitUI = GetComponent<TavernUnitUI>();
        }
    protected override void DragStart ()
		{
		base.DragStart ();
            if (unitUI.unit == null)
            {
                CancelDrag();
			return;
		}
            dragItem.GetComponent<SpriteRenderer>().sprite = unitUI.icon.sprite;
        }
    protected override void DragEnd(bool isSource)
        {
		base.DragEnd (isSource);
                if (isSource)
                {
            // Targets only link squad cells with roster cells, so one unit of the pair is this
            // cell's and the other comes from the target.
            UnitInfo squadUnit = unitUI.squadMember ? unitUI.unit : (TargetItem as TavernUnitUIDnD).unitUI.unit;
            UnitInfo rosterUnit = !unitUI.squadMember ? unitUI.unit : (TargetItem as TavernUnitUIDnD).unitUI.unit;
                    SceneTavern.self.Swap(squadUnit, rosterUnit);
                }
        }
	}
