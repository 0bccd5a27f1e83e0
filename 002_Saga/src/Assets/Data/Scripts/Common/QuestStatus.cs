namespace Saga.Common
{
	// A quest on the map (Hide..Completed) or an encounter cell of a floor (Covered..Cleared), sent by name.
	public enum QuestStatus
	{
		Hide = 0,
		Avaible = 1,
		Enabled = 2,
		Active = 3,
		Completed = 4,
		Covered = 5,
		NotCovered = 6,
		CellOpened = 7,
		KeyReceived = 8,
		CellClaimed = 9,
		Cleared = 10
	}
}
