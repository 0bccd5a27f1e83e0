/// <summary>
/// Display states of a slot; the WithAction ones mark a living or dead target.
/// </summary>
public enum BattleSlotStates
{
    Default,
    Selected,
    SelectedWithAction,
    Dead,
    DeadWithAction,
    Inactive,
}
