/// <summary>
/// Callback with no arguments, used by the battle code.
/// </summary>
public delegate void BattleCallback();
