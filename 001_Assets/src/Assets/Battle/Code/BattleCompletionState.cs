/// <summary>
/// The three ways a battle can end: won, lost or left.
/// </summary>
public enum BattleCompletionState
{
	Won,
	Lost,
	Left,
}
